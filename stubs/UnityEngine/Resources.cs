// Stand-in for the engine's Resources and TextAsset (UnityEngine), not the engine: Load(name) reads
// <Root>/<name>.prefab (JSON: objects with name, tag, active, local position, components with field
// values, children) into a cached template GameObject that is not part of the scene (Instantiate
// makes live copies), any other <Root>/<name>.<ext> into a TextAsset, and null when there is no file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static int building;

		internal static void Reset()
		{
			cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object loaded;
			if (!cache.TryGetValue(path, out loaded))
			{
				loaded = cache[path] = Read(path);
			}
			return systemTypeInstance.IsInstanceOfType(loaded) ? loaded : null;
		}

		private static Object Read(string path)
		{
			string file = Path.Combine(Root, path);
			if (File.Exists(file + ".prefab"))
			{
				return ReadPrefab(path, file + ".prefab");
			}
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			// Any other extension, an image or a sound too, becomes a TextAsset of the file's text
			// here, while Unity imports such files as their own asset types; with several matches,
			// only the first file the directory listing gives is used.
			foreach (string found in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
			{
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(file);
				asset.text = File.ReadAllText(found);
				return asset;
			}
			return null;
		}

		private static GameObject ReadPrefab(string path, string file)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
			{
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root;
				building++;
				try
				{
					root = Build(doc.RootElement, null, pending);
				}
				finally
				{
					building--;
				}
				cache[path] = root;
				foreach (KeyValuePair<Component, JsonElement> entry in pending)
				{
					JsonElement value;
					if (entry.Value.TryGetProperty("fields", out value))
					{
						foreach (JsonProperty field in value.EnumerateObject())
						{
							SetMember(entry.Key, field.Name, field.Value, root);
						}
					}
				}
				return root;
			}
		}

		private static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			if (e.TryGetProperty("tag", out v))
			{
				go.tag = v.GetString();
			}
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			if (e.TryGetProperty("position", out v))
			{
				go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			}
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = EngineHost.FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Prefab " + go.name + ": no component type " + typeName);
					}
					else
					{
						Component component = (Component)Activator.CreateInstance(type);
						go.Attach(component);
						pending.Add(new KeyValuePair<Component, JsonElement>(component, c));
					}
				}
			}
			if (e.TryGetProperty("children", out v))
			{
				foreach (JsonElement child in v.EnumerateArray())
				{
					Build(child, go.transform, pending);
				}
			}
			go.selfActive = !e.TryGetProperty("active", out v) || v.GetBoolean();
			return go;
		}

		// A field (any visibility, base classes too) or a settable property, by name.
		private static void SetMember(object target, string name, JsonElement value, GameObject root)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, flags);
				if (field != null)
				{
					field.SetValue(target, Convert(value, field.FieldType, root));
					return;
				}
				PropertyInfo property = t.GetProperty(name, flags);
				if (property != null && property.CanWrite)
				{
					property.SetValue(target, Convert(value, property.PropertyType, root));
					return;
				}
			}
			Debug.LogError("Prefab " + root.name + ": " + target.GetType().Name + " has no member " + name);
		}

		private static object Convert(JsonElement v, Type type, GameObject root)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.True:
				case JsonValueKind.False:
					return v.GetBoolean();
				case JsonValueKind.Number:
					return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
				case JsonValueKind.String:
					return type.IsEnum ? Enum.Parse(type, v.GetString()) : v.GetString();
				case JsonValueKind.Array:
					return ConvertArray(v, type, root);
			}
			JsonElement p;
			if (v.TryGetProperty("ref", out p))
			{
				Transform found = p.GetString() == "" ? root.transform : root.transform.Find(p.GetString());
				if (found == null)
				{
					Debug.LogError("Prefab " + root.name + ": no object at " + p.GetString());
					return null;
				}
				return AsType(found.gameObject, type);
			}
			if (v.TryGetProperty("resource", out p))
			{
				return AsType(Load(p.GetString()), type);
			}
			object made = Activator.CreateInstance(v.TryGetProperty("asset", out p) ? EngineHost.FindType(p.GetString()) : type);
			foreach (JsonProperty member in v.EnumerateObject())
			{
				if (member.Name != "asset")
				{
					SetMember(made, member.Name, member.Value, root);
				}
			}
			return made;
		}

		private static object AsType(Object o, Type type)
		{
			return o is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)o).GetComponent(type) : o;
		}

		// Lists and arrays element-wise; numbers into a struct such as Vector3 or Color.
		private static object ConvertArray(JsonElement v, Type type, GameObject root)
		{
			JsonElement[] items = v.EnumerateArray().ToArray();
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
				{
					array.SetValue(Convert(items[i], type.GetElementType(), root), i);
				}
				return array;
			}
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in items)
				{
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				}
				return list;
			}
			object[] numbers = items.Select(i => (object)i.GetSingle()).ToArray();
			ConstructorInfo ctor = type.GetConstructor(numbers.Select(n => typeof(float)).ToArray());
			return ctor.Invoke(numbers);
		}
	}
}
