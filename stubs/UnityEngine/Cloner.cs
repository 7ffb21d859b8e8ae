// Stand-in for the Unity engine's Instantiate: clones a whole hierarchy with its components'
// serialized field values (public or [SerializeField], arrays, lists and serializable classes deep),
// pointing references inside the original hierarchy at their clones, then wakes the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		// What the engine does not serialize (delegates, dictionaries, plain classes) keeps the
		// clone's own initial value.
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if(!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if(source == null)
				return (Object)CopyValue(original, new Dictionary<Object, Object>(), true);
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach(var pair in map.ToList())
				if(pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if(position.HasValue)
				copy.transform.position = position.Value;
			if(rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			if(copy.activeInHierarchy)
				Lifecycle.HierarchyActiveChanged(copy, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			map[src] = go;
			if(!src.activeSelf)
				go.SetActive(false);
			Transform t = go.transform;
			map[src.transform] = t;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if(parent != null)
				t.SetParent(parent, false);
			foreach(Component c in src.components.Skip(1))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach(Transform child in src.transform.children)
				CloneTree(child.gameObject, t, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for(Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach(FieldInfo f in Fields(from.GetType()))
			{
				object v = CopyValue(f.GetValue(from), map, false);
				if(v != Skip)
					f.SetValue(to, v);
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool asset)
		{
			// A null field stays null in the clone here, whereas Unity's serializer gives the
			// clone an empty array or list, or a new object of a serializable class, in its place.
			if(v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return v;
			Object o = v as Object;
			if(o != null && !asset)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : v;
			}
			Type type = v.GetType();
			if(type.IsArray)
			{
				var a = (Array)v;
				Array na = Array.CreateInstance(type.GetElementType(), a.Length);
				for(int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, false);
					na.SetValue(e == Skip ? null : e, i);
				}
				return na;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach(object item in (IList)v)
				{
					object e = CopyValue(item, map, false);
					list.Add(e == Skip ? null : e);
				}
				return list;
			}
			// Any struct is deep-copied here, whereas Unity serializes a custom struct only when
			// it is marked [Serializable].
			if(type.IsValueType || type.IsSerializable || o != null)
			{
				object copy = type.IsValueType ? v : Activator.CreateInstance(type, true);
				CopyFields(v, copy, map);
				return copy;
			}
			return Skip;
		}
	}
}
