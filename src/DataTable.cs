using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Typed values by key, held as invariant text. A missing key reads as 0, null or Vector3.zero.
/// </summary>
public class DataTable
{
	protected Dictionary<string, string> values = new Dictionary<string, string>();

	public void setInt(string key, int value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}
	public int getInt(string key)
	{
		string s;
		return values.TryGetValue(key, out s) ? int.Parse(s, CultureInfo.InvariantCulture) : 0;
	}

	public void setFloat(string key, float value)
	{
		values[key] = value.ToString("R", CultureInfo.InvariantCulture);
	}
	public float getFloat(string key)
	{
		string s;
		return values.TryGetValue(key, out s) ? float.Parse(s, CultureInfo.InvariantCulture) : 0;
	}

	public void setString(string key, string value)
	{
		values[key] = value;
	}
	public string getString(string key)
	{
		string s;
		return values.TryGetValue(key, out s) ? s : null;
	}

	public void setVector3(string key, Vector3 v)
	{
		setFloat(key + ".x", v.x);
		setFloat(key + ".y", v.y);
		setFloat(key + ".z", v.z);
	}
	public Vector3 getVector3(string key)
	{
		return new Vector3(getFloat(key + ".x"), getFloat(key + ".y"), getFloat(key + ".z"));
	}

	/// <summary>
	/// The key holds the value names, one a line; each value is written under key.name.
	/// </summary>
	public void save(string key)
	{
		PlayerPrefs.SetString(key, string.Join("\n", values.Keys));
		foreach (KeyValuePair<string, string> v in values)
		{
			PlayerPrefs.SetString(key + "." + v.Key, v.Value);
		}
	}
	public void load(string key)
	{
		values.Clear();
		foreach (string name in PlayerPrefs.GetString(key, "").Split('\n'))
		{
			if (name.Length > 0)
			{
				values[name] = PlayerPrefs.GetString(key + "." + name, null);
			}
		}
	}
}
