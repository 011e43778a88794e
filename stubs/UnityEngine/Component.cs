// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the owner object, the old
// shortcut properties, enabling, coroutines and Invoke, all run by the stand-in's frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool awoken, onEnabled, started;
		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
		public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
		public bool active { get { return gameObjectValue.active; } set { gameObjectValue.active = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public Component GetComponent(Type t) { return gameObjectValue.GetComponent(t); }
		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
		public Component GetComponent(string t) { return gameObjectValue.GetComponent(t); }
		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }

		public void SendMessage(string m) { gameObjectValue.SendMessage(m); }
		public void SendMessage(string m, object v) { gameObjectValue.SendMessage(m, v); }
		public void SendMessage(string m, SendMessageOptions o) { gameObjectValue.SendMessage(m, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { gameObjectValue.SendMessage(m, v, o); }
		public void BroadcastMessage(string m) { gameObjectValue.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { gameObjectValue.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, SendMessageOptions o) { gameObjectValue.BroadcastMessage(m, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { gameObjectValue.BroadcastMessage(m, v, o); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) { gameObjectValue.SendMessageUpwards(m, v, o); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{

		/// <summary>
		/// Unlike Unity, which logs an error and refuses to start a coroutine on an inactive
		/// object, this stub always starts the routine and runs it to its first yield at once; the
		/// frame loop drops it later while the owner is inactive.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time); }
	}

	public class Coroutine
	{
		internal bool done;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
}
