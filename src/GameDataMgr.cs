using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the game's named DataTables and writes or reads them all for GameState.
/// </summary>
public class GameDataMgr : MonoBehaviour
{
	public static GameDataMgr dataMgr;

	protected Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>();

	void Awake()
	{
		dataMgr = this;
	}

	/// <summary>
	/// With create set, a missing table is made; otherwise a missing table gives null.
	/// </summary>
	public DataTable getDataTable(string name, bool create)
	{
		DataTable table = null;
		if (!tables.TryGetValue(name, out table) && create)
		{
			table = new DataTable();
			tables[name] = table;
		}
		return table;
	}

	/// <summary>
	/// The key holds the table names, one a line; each table is written under key.name.
	/// </summary>
	public void saveTables(string key)
	{
		PlayerPrefs.SetString(key, string.Join("\n", tables.Keys));
		foreach (KeyValuePair<string, DataTable> t in tables)
		{
			t.Value.save(key + "." + t.Key);
		}
	}

	/// <summary>
	/// Replaces every table with the ones saved under key; nothing saved leaves no tables.
	/// </summary>
	public void loadTables(string key)
	{
		tables.Clear();
		foreach (string name in PlayerPrefs.GetString(key, "").Split('\n'))
		{
			if (name.Length > 0)
			{
				getDataTable(name, true).load(key + "." + name);
			}
		}
	}
}
