// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour, written for this build;
// not Unity's code. Life-cycle methods (Awake, OnEnable, Start, Update, ...) are found by name, as
// Unity finds them, and called by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, asset;
		bool active = true;

		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			Attach(rect ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			foreach (Type type in components)
			{
				if (type != typeof(RectTransform) && type != typeof(Transform))
				{
					AddComponent(type);
				}
			}
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return active && !destroyed && !asset && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				Engine.ChangeHierarchy(this, () => active = value);
			}
		}

		internal void SetActiveRaw(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, true, includeInactive);
			return found.ToArray();
		}

		/// <summary>
		/// Every ancestor is checked whether or not it is active, whereas Unity's
		/// GetComponentInParent without includeInactive returns only components on active
		/// GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		void Collect<T>(List<T> found, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					found.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in transform.children)
				{
					child.gameObject.Collect(found, true, includeInactive);
				}
			}
		}

		/// <summary>
		/// A tag is compared as a plain string, so a tag that was never defined just gives false;
		/// Unity instead reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string value)
		{
			return tag == value;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					received |= Engine.CallByName(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.activeInHierarchy && (go.name == name || name.Contains("/") && go.Path().EndsWith(name)))
				{
					return go;
				}
			}
			return null;
		}

		internal string Path()
		{
			Transform parent = transform.parent;
			return parent == null ? "/" + name : parent.gameObject.Path() + "/" + name;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string value) { return gameObject.CompareTag(value); }

		public Animation animation { get { return gameObject.animation; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		// Life-cycle state kept by Engine.
		internal bool awoken, started, onEnableCalled;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					Engine.Refresh(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && !destroyed && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Engine.CallForResult(this, methodName, value) as IEnumerator;
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time, -1f);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.target == this && i.methodName == methodName);
		}
	}
}
