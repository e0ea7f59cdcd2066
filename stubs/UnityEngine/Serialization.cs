// Stand-in for Unity's serialization as Instantiate and scene/prefab loading use it (deep clone, placeholder references), written for this project (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		// Fields Unity would serialize: public (or [SerializeField]) instance fields, not readonly/const/[NonSerialized], of a serializable type.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out var list)) return list;
				list = new List<FieldInfo>();
				var chain = new List<Type>();
				for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
				foreach (var t in chain)
					foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!IsSerializableType(f.FieldType, 0)) continue;
						list.Add(f);
					}
				s_Fields[type] = list;
				return list;
			}
		}
		internal static bool IsListType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		internal static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract) return false;
			if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), 1);
			if (depth == 0 && IsListType(t)) return IsSerializableType(t.GetGenericArguments()[0], 1);
			if (t.IsArray || IsListType(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneObject(src, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
			root.m_ActiveSelf = src.m_ActiveSelf;
			if (root.activeInHierarchy) Engine.Activate(root);
			return map[original];
		}

		static GameObject CloneObject(GameObject s, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var d = new GameObject(s.name);
			d.m_ActiveSelf = false;
			if (s.transform is RectTransform) Engine.EnsureRectTransform(d);
			d.tag = s.tag; d.layer = s.layer;
			map[s] = d;
			map[s.transform] = d.transform;
			pairs.Add(new KeyValuePair<Component, Component>(s.transform, d.transform));
			foreach (var c in s.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var nc = Engine.CreateComponent(d, c.GetType());
				if (nc == null) continue;
				if (nc is MonoBehaviour mb) Engine.RegisterClonedBehaviour(mb);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (var ch in s.transform.m_Children)
			{
				if (ch.m_Destroyed) continue;
				var cd = CloneObject(ch.m_GameObject, map, pairs);
				cd.transform.m_Parent = d.transform;
				d.transform.m_Children.Add(cd.transform);
				cd.m_ActiveSelf = ch.m_GameObject.m_ActiveSelf;
			}
			return d;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field value is copied as null here, while Unity's serializer gives a null
			// field of a [Serializable] class a new instance when it clones.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (t.IsValueType && Engine.IsEngineType(t)) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return na;
			}
			if (IsListType(t))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth));
				return nl;
			}
			if (depth > 7) return null;
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}

	internal static class Placeholders
	{
		// Fills every null UnityEngine.Object field of the hierarchy's components, as a scene's references would.
		internal static void Fill(GameObject root)
		{
			var perType = new Dictionary<Type, Component>();
			var all = new List<Component>();
			Collect(root, all);
			foreach (var c in all) if (!Engine.IsEngineType(c.GetType()) && !perType.ContainsKey(c.GetType())) perType[c.GetType()] = c;
			foreach (var c in all) FillComponent(c, perType, 0);
		}
		static void Collect(GameObject go, List<Component> all)
		{
			all.AddRange(go.m_Components);
			foreach (var ch in go.transform.m_Children) Collect(ch.m_GameObject, all);
		}
		static void FillComponent(Component c, Dictionary<Type, Component> perType, int depth) => FillFields(c, c, perType, depth, new HashSet<Component>());
		// Like Unity's deserialization, a serialized array, list or [Serializable] class is never null; Object fields get placeholders.
		static void FillFields(object target, Component holder, Dictionary<Type, Component> perType, int depth, HashSet<Component> taken)
		{
			if (depth > 24) return;
			foreach (var f in Cloner.SerializedFields(target.GetType()))
			{
				var ft = f.FieldType;
				if (f.GetValue(target) != null && (!typeof(Object).IsAssignableFrom(ft) || (Object)f.GetValue(target) != null)) continue;
				if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (Cloner.IsListType(ft)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					var v = Make(ft, f.Name, holder, perType, depth, taken);
					if ((object)v != null) f.SetValue(target, v);
					if (v is Component used) taken.Add(used);
				}
				else if (!ft.IsValueType && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					var v = Activator.CreateInstance(ft);
					FillFields(v, holder, perType, depth + 1, taken);
					f.SetValue(target, v);
				}
			}
		}
		// A game type's field points at an owner (the holder's object or an ancestor) or a component the hierarchy was built with,
		// unless another field of the same holder already does; else at a new child of its own.
		static Object Make(Type ft, string fieldName, Component holder, Dictionary<Type, Component> perType, int depth, HashSet<Component> taken)
		{
			if (ft == typeof(GameObject)) return NewChild(holder.gameObject, fieldName, null).gameObject;
			if (ft == typeof(Transform)) return NewChild(holder.gameObject, fieldName, null);
			if (ft == typeof(RectTransform)) return Engine.EnsureRectTransform(NewChild(holder.gameObject, fieldName, null).gameObject);
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
				bool game = !Engine.IsEngineType(ft);
				if (game)
				{
					for (var t = holder.transform; t != null; t = t.parent)
					{
						var owner = t.gameObject.GetComponent(ft);
						if (owner && !taken.Contains(owner)) return owner;
					}
					if (perType.TryGetValue(ft, out var existing) && existing && !taken.Contains(existing)) return existing;
					foreach (var c in perType.Values) if (c && ft.IsInstanceOfType(c) && !taken.Contains(c)) return c;
					foreach (var t in Engine.RuntimeMadeTypes) if (t.IsAssignableFrom(ft)) return null;
				}
				var child = NewChild(holder.gameObject, fieldName, ft);
				var comp = Engine.AddComponent(child.gameObject, ft);
				if (comp == null) return null;
				foreach (var cc in child.gameObject.m_Components.ToArray()) FillComponent(cc, perType, depth + 1);
				return comp;
			}
			return Resources.Blank(ft, fieldName);
		}
		// A child made by the stand-in gets a RectTransform when its parent has one or its component belongs on a UI object.
		internal static Transform NewChild(GameObject parent, string name, Type component)
		{
			var go = new GameObject(name);
			if (parent.transform is RectTransform || (component != null && Engine.LooksLikeUI(component))) Engine.EnsureRectTransform(go);
			go.transform.SetParent(parent.transform, false);
			return go.transform;
		}
	}
}
