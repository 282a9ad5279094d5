// Stands in for the Unity engine, which is not rebuilt: the object model (Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform) with only the members the game calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		protected string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
			GameObject g = original as GameObject;
			// A component is copied alone here, without a new GameObject, whereas Unity clones the
			// component's whole GameObject and returns the copied component.
			if (g == null) return original.copy();
			GameObject clone = g.cloneTree(null);
			clone.name = g.name + "(Clone)";
			clone.awakeTree();
			return clone;
		}
		internal virtual Object copy() { return (Object)MemberwiseClone(); }

		/// <summary>
		/// Destroy takes effect at once here, so the object reads as null straight after the call,
		/// whereas Unity delays it until after the current update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g) g.destroyTree();
			else if (obj is Component c) c.destroyComponent(true);
			else obj.destroyed = true;
		}

		// Scenes are not loaded or unloaded here, so every object already outlives a LoadLevel.
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(System.Type type)
		{
			foreach (GameObject g in Engine.sceneObjects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			Engine.sceneObjects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		[System.Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
			// Only Awake runs on activation here, whereas Unity also calls OnEnable and OnDisable.
			awakeTree();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.sceneObjects)
			{
				// Only the exact name is compared, whereas Unity's Find also accepts a path with
				// '/' between parent and child names.
				if (g.name == name && g.activeInHierarchy) return g;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t) return t;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) c.awake();
			return c;
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			sendMessage(methodName, null, options);
		}
		public void SendMessage(string methodName, object value)
		{
			sendMessage(methodName, new object[] { value }, SendMessageOptions.RequireReceiver);
		}
		internal void sendMessage(string methodName, object[] args, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && Engine.invoke(c, methodName, args)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Runs Awake on every component that has not had it yet, once its object is active.
		internal void awakeTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) c.awake();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.awakeTree();
		}

		internal GameObject cloneTree(Transform parent)
		{
			GameObject g = new GameObject(name);
			g.activeSelf = activeSelf;
			g.layer = layer;
			g.tag = tag;
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			g.transform.localScale = transform.localScale;
			g.transform.SetParent(parent);
			foreach (Component c in components)
			{
				Component copy = (Component)c.copy();
				copy.gameObject = g;
				copy.awoken = false;
				g.components.Add(copy);
			}
			foreach (Transform child in transform.children) child.gameObject.cloneTree(g.transform);
			return g;
		}

		internal void destroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.destroyTree();
			foreach (Component c in components.ToArray()) c.destroyComponent(false);
			transform.SetParent(null);
			destroyed = true;
			Engine.sceneObjects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }

		internal void awake()
		{
			if (awoken) return;
			awoken = true;
			if (this is MonoBehaviour) Engine.invoke(this, "Awake", null);
		}

		internal void destroyComponent(bool detach)
		{
			if (awoken && this is MonoBehaviour) Engine.invoke(this, "OnDestroy", null);
			if (detach) gameObject.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		// As in the engine, the coroutine runs at once up to its first yield, then one step each frame.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// A position here does not follow its parent, whereas in Unity moving a parent moves its
		/// children too.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent)
		{
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
		}
	}
}
