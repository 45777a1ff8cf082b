// Stand-in for the Unity engine (not Unity's code): Instantiate (a copy of an object hierarchy
// and of its components' serialized fields) and the Resources store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static partial class Engine
	{
		const int MaxDepth = 10;   // nesting of plain serializable classes (guards cycles)

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).go;
			if (source == null)
			{
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			List<Component> copies = new List<Component>();
			GameObject root = CloneTree(source, null, map, sources, copies);
			for (int i = 0; i < sources.Count; i++) copies[i].CopyFrom(sources[i], map);
			root.name = source.name + "(Clone)";
			root.tr.localPosition = placed ? position : source.tr.position;
			root.tr.localRotation = placed ? rotation : source.tr.rotation;
			if (buildDepth == 0)
				foreach (Component c in copies) Refresh(c);
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources, List<Component> copies)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.selfActive = source.selfActive;
			map[source] = go;
			map[source.tr] = go.tr;
			if (parent != null)
			{
				go.tr.parentTransform = parent;
				parent.children.Add(go.tr);
			}
			go.tr.localPosition = source.tr.localPosition;
			go.tr.localRotation = source.tr.localRotation;
			go.tr.localScale = source.tr.localScale;
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = Create(c.GetType());
				if (copy == null) continue;
				Attach(go, copy);
				map[c] = copy;
				sources.Add(c);
				copies.Add(copy);
			}
			foreach (Transform child in source.tr.children.ToArray()) CloneTree(child.go, go.tr, map, sources, copies);
			return go;
		}

		static readonly Dictionary<(Type, Type), FieldInfo[]> fieldCache = new Dictionary<(Type, Type), FieldInfo[]>();

		// Fields Unity serializes: public and not [NonSerialized], or [SerializeField]; of a type
		// Unity can serialize; declared below stopAt.
		static FieldInfo[] SerializedFields(Type type, Type stopAt)
		{
			FieldInfo[] found;
			if (fieldCache.TryGetValue((type, stopAt), out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (Serializable(f.FieldType)) list.Add(f);
				}
			found = list.ToArray();
			fieldCache[(type, stopAt)] = found;
			return found;
		}

		static bool Serializable(Type t)
		{
			// Every value type counts as serializable here, so a struct field that Unity does not
			// serialize, such as a DateTime, is copied as well. In Unity such a field keeps the
			// value its constructor or initializer gives it after Instantiate.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && Serializable(t.GetElementType());
			if (IsList(t))
			{
				Type e = t.GetGenericArguments()[0];
				return !e.IsArray && !IsList(e) && Serializable(e);
			}
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static void CopySerializedFields(object source, object target, Type stopAt, Dictionary<Object, Object> map)
		{
			CopyFields(source, target, stopAt, map, 0);
		}

		static void CopyFields(object source, object target, Type stopAt, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType(), stopAt))
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
		}

		// References into the copied hierarchy are remapped, other objects kept; arrays, lists and
		// plain serializable classes are copied; values as they are.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null array, list or serializable-class field stays null in the copy. Unity's
			// serializer gives an empty array or list, or a new instance of the class.
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (t.IsValueType || value is string) return value;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth), i);
				return dst;
			}
			if (IsList(t))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object item in src) dst.Add(CopyValue(item, map, depth));
				return dst;
			}
			if (depth >= MaxDepth || !Serializable(t)) return null;
			object copy;
			// The copy takes the runtime type of the value, so a derived class held in a field of
			// a base-class type keeps its derived type. Unity's serializer stores it as the
			// field's declared type.
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
			CopyFields(value, copy, typeof(object), map, depth + 1);
			return copy;
		}

		// ---- Resources ----

		static readonly string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		internal static readonly Dictionary<string, Func<Object>> resourceBuilders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
		static readonly Dictionary<string, TextAsset> textCache = new Dictionary<string, TextAsset>();

		static void ResetResources()
		{
			resourceBuilders.Clear();
			resourceCache.Clear();
			textCache.Clear();
		}

		// A TextAsset from Resources/<path>.txt beside the program, else the resource the host
		// registered; type null for any. A prefab answers for its components and a component for its object.
		internal static Object LoadResource(string path, Type type)
		{
			if (type == null || type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text;
				if (!textCache.TryGetValue(path, out text))
				{
					string file = Path.Combine(resourcesPath, path + ".txt");
					if (File.Exists(file))
					{
						text = new TextAsset(File.ReadAllBytes(file));
						text.name = Path.GetFileName(path);
						textCache[path] = text;
					}
				}
				if (text != null) return text;
			}
			Object found;
			if (!resourceCache.TryGetValue(path, out found))
			{
				Func<Object> build;
				if (!resourceBuilders.TryGetValue(path, out build)) return null;
				found = BuildAsset(build);
				resourceCache[path] = found;
			}
			if (Object.IsNull(found) || type == null || type.IsInstanceOfType(found)) return found;
			if (found is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)found).GetComponent(type);
			if (found is Component && type == typeof(GameObject)) return ((Component)found).go;
			return null;
		}
	}
}
