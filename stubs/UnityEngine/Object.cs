// Stand-in for the engine's base object (UnityEngine.Object), not the engine: names, instance ids,
// destroyed-counts-as-null comparisons, Destroy, Instantiate (deep copy of a GameObject tree with
// references inside the tree re-pointed to the copies) and FindObjectsOfType over the live scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId;
		private int id = ++nextId;
		private string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return id;
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// Destroyed at the end of the frame (after `t` seconds).
		public static void Destroy(Object obj, float t = 0f)
		{
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				go.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// Components of objects active in the scene; the array's element type is `type`.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.Objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				// Only components are gathered, so asking for typeof(GameObject) gives an empty
				// array here, while Unity returns the active GameObjects.
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			// Only a GameObject can be cloned here; any other Object, a Component included, fails
			// this cast, whereas Unity clones a component's whole GameObject and returns the copy
			// of that component.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is Component && !(pair.Value is Transform))
				{
					ForEachCopiedField(pair.Value.GetType(), f => f.SetValue(pair.Value, Repoint(f.GetValue(pair.Value), map)));
				}
			}
			if (copy.activeInHierarchy)
			{
				EngineHost.ActiveChanged(copy, true);
			}
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.selfActive = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType());
				// Every instance field is copied here, private and [NonSerialized] ones too, and
				// instances of plain classes stay shared with the original; Unity's Instantiate
				// copies only serialized fields and deep-copies serializable class values.
				ForEachCopiedField(c.GetType(), f => f.SetValue(n, f.GetValue(c)));
				if (c is Behaviour)
				{
					((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
				}
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		// Instance fields of the script's own classes (the stand-in's base classes keep engine state);
		// delegates and collections other than arrays and List<T> are not serialized by the engine, so
		// they are left as the constructor made them.
		private static void ForEachCopiedField(Type type, Action<FieldInfo> action)
		{
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type ft = f.FieldType;
					bool collection = typeof(IEnumerable).IsAssignableFrom(ft) && ft != typeof(string) && !ft.IsArray
						&& !(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>));
					if (!typeof(Delegate).IsAssignableFrom(ft) && !collection)
					{
						action(f);
					}
				}
			}
		}

		private static object Repoint(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array newArray = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
				{
					newArray.SetValue(Repoint(array.GetValue(i), map), i);
				}
				return newArray;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					list.Add(Repoint(item, map));
				}
				return list;
			}
			return value;
		}
	}
}
