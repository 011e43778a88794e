// Stand-in for UnityEngine.GameObject: name, tag, active state, components, lookups by name, path
// and tag (active objects only, as in Unity), and messages sent by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		Transform transformValue;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			if (register) Engine.Register(this);
			else isAsset = true;
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !isAsset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeSelf; } set { SetActive(value); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Engine.Activate(this);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		internal Component AddComponentRaw(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObjectValue = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type t)
		{
			Component c = AddComponentRaw(t);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>
		/// A class name that FindType cannot resolve passes null on to Activator.CreateInstance,
		/// which throws, unlike Unity, which logs an error and returns null.
		/// </summary>
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c; return default(T); }
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type t) { return components.FindAll(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public Component GetComponentInChildren(Type t)
		{
			if (!activeInHierarchy && !isAsset) return null;
			Component c = GetComponent(t);
			if (c != null) return c;
			foreach (Transform child in transform.children) { c = child.gameObject.GetComponentInChildren(t); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(t, includeInactive, list);
			return list.ToArray();
		}
		void Collect(Type t, bool inactive, List<Component> list)
		{
			if (!inactive && !activeInHierarchy && !isAsset) return;
			list.AddRange(GetComponents(t));
			foreach (Transform child in transform.children) child.gameObject.Collect(t, inactive, list);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			if (!Broadcast(method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}
		bool Broadcast(string method, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = Engine.Send(this, method, value);
			foreach (Transform child in transform.children.ToArray()) any |= child.gameObject.Broadcast(method, value);
			return any;
		}
		public void SendMessageUpwards(string method, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent) any |= Engine.Send(t.gameObject, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + method + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.Roots())
				{
					if (go.name != rootName || !go.activeInHierarchy) continue;
					if (slash < 0) return go;
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.Objects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects()) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.Objects()) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
