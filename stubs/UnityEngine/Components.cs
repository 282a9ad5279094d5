// Stands in for the Unity engine, which is not rebuilt: cameras, audio, lights, materials and
// renderers hold the values the game sets; nothing renders or plays.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float farClipPlane = 1000;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.sceneObjects)
				{
					Camera cam = g.GetComponent<Camera>();
					if (cam != null && cam.enabled && g.tag == "MainCamera" && g.activeInHierarchy) return cam;
				}
				return null;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
	}

	public class AudioClip : Object { }

	public class Light : Behaviour { }

	public class Material : Object { }

	public class GUIText : Behaviour { }

	public class TrailRenderer : Behaviour { }
}
