// Part of the Unity stand-in: reads a view (the plainest form of a prefab) from a text file.
// One line an object:  path [| Component field=value ...]...
//   path      the object's path below the prefab's root ("." is the root); parents come first
//   GameObject tag=... active=false     sets the object's own tag and active state
//   Component field=value               adds a component and sets its fields or properties
// Values: text (quoted "..." when it holds spaces), numbers, true/false, enum names, r,g,b[,a]
// for a Color, x,y[,z] for a vector, and @path for a reference to an object of the view (the
// field's type decides: the GameObject, its Transform, or its component of that type; a list of
// references is written @a,@b; a list of colours or vectors, or of texts holding commas, is separated by ;); an asset field (Material, Texture2D, ...) takes a Resources path,
// which loads as a blank placeholder. Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class ViewReader
	{
		public static GameObject Read(string file, string rootName)
		{
			GameObject root = new GameObject(rootName, false);
			var sets = new List<Action>();
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split('|');
				GameObject go = Node(root, parts[0].Trim());
				for (int i = 1; i < parts.Length; i++)
				{
					List<string> words = Words(parts[i]);
					if (words.Count == 0) continue;
					object target;
					if (words[0] == "GameObject") target = go;
					else
					{
						Type t = Engine.FindType(words[0]);
						if (t == null) throw new InvalidDataException(file + ": no component " + words[0]);
						target = go.GetComponent(t) ?? go.AddComponentRaw(t);
					}
					for (int w = 1; w < words.Count; w++)
					{
						int eq = words[w].IndexOf('=');
						string name = words[w].Substring(0, eq), value = words[w].Substring(eq + 1);
						object obj = target;
						sets.Add(() => Assign(root, obj, name, value, file));
					}
				}
			}
			foreach (Action set in sets) set();
			return root;
		}

		static GameObject Node(GameObject root, string path)
		{
			if (path == "." || path == "") return root;
			Transform t = root.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null)
				{
					GameObject child = new GameObject(part, false);
					child.transform.SetParentRaw(t);
					next = child.transform;
				}
				t = next;
			}
			return t.gameObject;
		}

		static List<string> Words(string text)
		{
			var words = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			foreach (char c in text)
			{
				if (c == '"') { quoted = !quoted; continue; }
				if (char.IsWhiteSpace(c) && !quoted) { if (sb.Length > 0) { words.Add(sb.ToString()); sb.Clear(); } continue; }
				sb.Append(c);
			}
			if (sb.Length > 0) words.Add(sb.ToString());
			return words;
		}

		/// <summary>Sets a field or property of an object from its text, as a view's line does.</summary>
		public static void Set(object target, string name, string value)
		{
			Assign(null, target, name, value, "scene table");
		}

		static void Assign(GameObject root, object target, string name, string value, string file)
		{
			if (target is GameObject)
			{
				GameObject go = (GameObject)target;
				if (name == "tag") go.tag = value;
				else if (name == "active") go.activeSelfValue = bool.Parse(value);
				else if (name == "layer") go.layer = int.Parse(value);
				return;
			}
			if (name == "enabled") { ((Behaviour)target).enabledValue = bool.Parse(value); return; }
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo f = type.GetField(name, flags | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Parse(root, f.FieldType, value)); return; }
				PropertyInfo p = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, Parse(root, p.PropertyType, value)); return; }
			}
			throw new InvalidDataException(file + ": " + target.GetType().Name + " has no field " + name);
		}

		static object Parse(GameObject root, Type type, string value)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				bool vectors = e == typeof(Vector3) || e == typeof(Vector2) || e == typeof(Color);
				string[] items = value.Length == 0 ? new string[0] : value.Split(vectors || value.Contains(";") ? ';' : ',');
				Array a = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Parse(root, type.GetElementType(), items[i]), i);
				return a;
			}
			if (value.StartsWith("@"))
			{
				GameObject go = Node(root, value.Substring(1));
				if (type == typeof(GameObject) || type == typeof(Object)) return go;
				if (type == typeof(Transform)) return go.transform;
				return go.GetComponent(type) ?? go.AddComponentRaw(type);
			}
			if (type == typeof(string)) return value;
			if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(bool)) return bool.Parse(value);
			if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
			{
				float[] n = Array.ConvertAll(value.Split(','), s => float.Parse(s, inv));
				if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			}
			return Convert.ChangeType(value, type, inv);
		}
	}
}
