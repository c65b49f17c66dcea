// Stand-in for the engine's GameObject (UnityEngine), not the engine: a named, tagged object holding a
// Transform and components, active flags, Find by name/path/tag, AddComponent/GetComponent* and
// SendMessage (reaches private methods too). Objects built by Resources are templates: not in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool template;
		internal bool keepOnLoad;
		internal bool selfActive = true;
		private readonly Transform ownTransform;

		/// <summary>
		/// A plain field accepts any string here; in Unity, setting a tag that is not defined in
		/// the tag manager throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			template = Resources.building > 0;
			if (!template)
			{
				EngineHost.Objects.Add(this);
			}
			ownTransform = new Transform();
			Attach(ownTransform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return ownTransform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get { return selfActive && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			selfActive = value;
			if (!template && was != activeInHierarchy)
			{
				EngineHost.ActiveChanged(this, !was);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (!template)
			{
				EngineHost.Components.Add(c);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = EngineHost.FindType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: no script class named '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { required.m_Type0, required.m_Type1, required.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType);
			Attach(c);
			if (!template && activeInHierarchy)
			{
				EngineHost.Awaken(c);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			return Collect<T>(false, false);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = Collect<T>(true, false);
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Collect<T>(true, includeInactive);
		}

		private T[] Collect<T>(bool children, bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found, children, includeInactive || !children);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> found, bool children, bool includeInactive) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
			}
			if (children)
			{
				foreach (Transform child in go.ownTransform.children)
				{
					Collect(child.gameObject, found, true, includeInactive);
				}
			}
		}

		/// Calls the method (any visibility, with no parameter or one taking `value`) on every script.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					received |= c is MonoBehaviour && !c.destroyed && EngineHost.Send(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// An active object by name, or by path ("Parent/Child", a leading '/' for a root object).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in EngineHost.Objects.ToArray())
			{
				if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.transform.parent != null))
				{
					continue;
				}
				Transform found = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined simply finds nothing in this stub, unlike Unity, where
			// FindGameObjectsWithTag and FindGameObjectWithTag throw for an undefined tag.
			return EngineHost.Objects.FindAll(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
