// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour.
// Objects live in one registry kept by Host; life-cycle messages follow the engine's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { HideInHierarchy = 1, HideInInspector = 2 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyQueued;
		string objName;

		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		public HideFlags hideFlags;

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if(aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if(!obj)
				return;
			if(t > 0f)
				Host.pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else if(!obj.destroyQueued)
			{
				obj.destroyQueued = true;
				Host.destroyQueue.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if(obj)
				obj.DestroyNow();
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored in this stub; Unity refuses to destroy an asset
			// unless this argument is true.
			DestroyImmediate(obj);
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if(go)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach(GameObject go in Host.objects.ToArray())
			{
				if(!go.activeInHierarchy)
					continue;
				if(type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach(Component c in go.components)
					if(type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
						found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool keepOnLoad;
		bool selfActive = true;
		/// <summary>
		/// Any string can be stored as the tag here, while Unity throws when a tag that is not
		/// defined is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			if(register)
				Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get { return selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if(value == selfActive)
				return;
			bool before = activeInHierarchy;
			selfActive = value;
			bool after = activeInHierarchy;
			if(before != after)
				Lifecycle.HierarchyActiveChanged(this, after);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach(Transform t in transform.SelfAndDescendants())
				t.gameObject.SetActive(state);
		}

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(GetComponent(req.type) == null)
					AddComponent(req.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if(activeInHierarchy)
				Lifecycle.Activate(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
				if(type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach(Transform t in transform.SelfAndDescendants())
				if(t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) != null)
					return t.gameObject.GetComponent(type);
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			foreach(Transform t in transform.SelfAndDescendants())
				if(includeInactive || t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if(!Messages.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public static GameObject Find(string name)
		{
			if(name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach(GameObject root in Host.objects.ToArray())
					if(root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy)
					{
						Transform child = root.transform.Find(parts[1]);
						if(child != null && child.gameObject.activeInHierarchy)
							return child.gameObject;
					}
				return null;
			}
			return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, while Unity throws a UnityException for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		// The engine's shortcut properties of its day.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal override void DestroyNow()
		{
			if(destroyed)
				return;
			if(activeInHierarchy)
				foreach(Component c in components.ToArray())
					Lifecycle.Deactivate(c);
			foreach(Transform child in transform.Cast<Transform>().ToArray())
				child.gameObject.DestroyNow();
			foreach(Component c in components.ToArray())
				Lifecycle.Destroyed(c);
			if(transform.parent != null)
				transform.parent.children.Remove(transform);
			destroyed = true;
			Host.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		internal virtual void OnEngineEnable() { }

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		// The engine's obsolete Component.active: its game object's active.
		public bool active
		{
			get { return owner.active; }
			set { owner.active = value; }
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Animation animation { get { return owner.animation; } }
		public Camera camera { get { return owner.camera; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }

		internal override void DestroyNow()
		{
			if(destroyed)
				return;
			// Destroying a Transform in this stub destroys its whole game object, while Unity
			// refuses to destroy a Transform and logs an error instead.
			if(this is Transform)
			{
				owner.DestroyNow();
				return;
			}
			if(owner.activeInHierarchy)
				Lifecycle.Deactivate(this);
			Lifecycle.Destroyed(this);
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(value == isEnabled)
					return;
				isEnabled = value;
				if(owner != null && owner.activeInHierarchy && awoken)
					Lifecycle.Message(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	// Finds and calls messages by name, private ones included, as the engine does.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if(cache.TryGetValue((type, name), out m))
				return m;
			for(Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			cache[(type, name)] = m;
			return m;
		}

		internal static object Call(Component c, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				return m.Invoke(c, args);
			}
			catch(TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static bool Send(GameObject go, string name, object value, bool all)
		{
			bool any = false;
			foreach(Component c in go.components.ToArray())
			{
				if(!(c is MonoBehaviour) || c.destroyed)
					continue;
				MethodInfo m = Find(c.GetType(), name);
				if(m == null)
					continue;
				any = true;
				object r = Call(c, m, value);
				if(r is IEnumerator)
					((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			}
			return any;
		}
	}

	// Awake, OnEnable, OnDisable and OnDestroy in the engine's order.
	internal static class Lifecycle
	{
		internal static void Message(Component c, string name)
		{
			if(!(c is MonoBehaviour))
				return;
			MethodInfo m = Messages.Find(c.GetType(), name);
			if(m == null)
				return;
			object r = Messages.Call(c, m, null);
			if(r is IEnumerator)
				((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
		}

		internal static void Activate(Component c)
		{
			if(c.destroyed)
				return;
			if(!c.awoken)
			{
				c.awoken = true;
				Message(c, "Awake");
			}
			if(c.destroyed || !c.owner.activeInHierarchy)
				return;
			if(!(c is Behaviour) || ((Behaviour)c).enabled)
			{
				c.OnEngineEnable();
				Message(c, "OnEnable");
			}
		}

		internal static void Deactivate(Component c)
		{
			if(!c.awoken)
				return;
			if(c is MonoBehaviour)
				((MonoBehaviour)c).StopAllCoroutines();
			if(!(c is Behaviour) || ((Behaviour)c).enabled)
				Message(c, "OnDisable");
		}

		internal static void Destroyed(Component c)
		{
			if(c.awoken)
				Message(c, "OnDestroy");
			c.destroyed = true;
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			foreach(Component c in go.components.ToArray())
			{
				if(active)
					Activate(c);
				else
					Deactivate(c);
			}
			foreach(Transform child in go.transform.children.ToArray())
				if(child.gameObject.activeSelf)
					HierarchyActiveChanged(child.gameObject, active);
		}
	}
}
