// The start's scene table: what Unity would load from a scene file. Loading a scene by name creates
// its root objects with the controller components that run it, and the UI root under which its
// panels open; each controller's empty inspector fields get a component of the field's type found
// on that object, else a blank one. Nothing else of a scene is written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>One line an object: "path [#Tag] [| Component ...]"; parents come first.</summary>
	static readonly Dictionary<string, string[]> table = new Dictionary<string, string[]>
	{
		{ "NewTitleScene", new[] {
			"GameController #GameController | TitleSceneManager LoadScene",
			"UI Root Title/Camera/AnchorCenter/UI AdjustPosition #Center",
		} },
	};

	public static readonly string[] BuildOrder = { "PreloadScene", "NewTitleScene" };

	/// <summary>Hands the scene loader to the Unity stand-in.</summary>
	public static void Register()
	{
		Engine.SceneLoader = Load;
		Engine.BuildScenes = BuildOrder;
	}

	public static bool Load(string scene, bool additive)
	{
		string[] lines;
		if (!table.TryGetValue(scene, out lines))
			return false;
		var roots = new List<GameObject>();
		var controllers = new List<Component>();
		foreach (string line in lines)
		{
			string[] parts = line.Split('|');
			string[] head = parts[0].Trim().Split('#');
			GameObject go = Node(head[0].Trim(), roots);
			if (head.Length > 1)
				go.tag = head[1].Trim();
			if (parts.Length > 1)
				foreach (string type in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
					controllers.Add(go.AddComponent(Type.GetType(type + ", Game", true)));
		}
		foreach (Component c in controllers)
			FillInspectorFields(c);
		foreach (GameObject root in roots)
			root.SetActive(true);
		return true;
	}

	static GameObject Node(string path, List<GameObject> roots)
	{
		string[] names = path.Split('/');
		GameObject go = GameObject.Find(names[0]);
		if (go == null || roots.IndexOf(go) < 0)
		{
			go = new GameObject(names[0]);
			go.SetActive(false);
			roots.Add(go);
		}
		Transform t = go.transform;
		for (int i = 1; i < names.Length; i++)
		{
			Transform next = t.Find(names[i]);
			if (next == null)
			{
				next = new GameObject(names[i]).transform;
				next.parent = t;
			}
			t = next;
		}
		return t.gameObject;
	}

	static void FillInspectorFields(Component controller)
	{
		foreach (FieldInfo f in controller.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!typeof(Component).IsAssignableFrom(f.FieldType) || (Component)f.GetValue(controller) != null)
				continue;
			Component found = controller.GetComponent(f.FieldType);
			if (found == null)
			{
				GameObject blank = new GameObject(f.Name);
				blank.transform.parent = controller.transform;
				found = blank.AddComponent(f.FieldType);
			}
			f.SetValue(controller, found);
		}
	}

	/// <summary>
	/// Sends a tap as an NGUI button does: "Message", "Message:arg" or "Object/Path:Message[:arg]"
	/// (a root object is written "/Name:Message"); without a path it goes to the GameController.
	/// </summary>
	public static void Tap(string tap)
	{
		string[] parts = tap.Split(':');
		string target = null;
		if (parts.Length == 3 || (parts.Length == 2 && parts[0].Contains("/")))
		{
			target = parts[0];
			parts = parts[1..];
		}
		GameObject receiver = target == null ? GameObject.FindWithTag("GameController") : GameObject.Find(target);
		if (receiver == null)
		{
			Debug.LogError("Tap " + tap + ": no such object");
			return;
		}
		Debug.Log("> tap " + tap);
		if (parts.Length == 1)
			receiver.SendMessage(parts[0], SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(parts[0], Argument(parts[1]), SendMessageOptions.DontRequireReceiver);
	}

	static object Argument(string text)
	{
		int i;
		float f;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return text;
	}
}
