// Stand-in for UnityEngine.Object, written for this build (no renderer); not Unity's code.
// A destroyed object compares equal to null, as under Unity. Instantiate clones a GameObject with
// its children and components, copying serialized fields and pointing references inside the copy
// at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Engine.Clone(original, parent);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original, null);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.Destroy(obj, t);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored and any object is destroyed, whereas Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// The root of target's hierarchy is marked even when target is a child, where Unity
		/// honours DontDestroyOnLoad only for root GameObjects.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();
		}
	}
}
