using UnityEngine;

/// <summary>
/// The loading bar; progress runs from 0 to 1.
/// </summary>
public class ProgressBarGuiTexture : MonoBehaviour
{
	public float progress;

	public void setProgress(float p)
	{
		progress = p;
	}
}
