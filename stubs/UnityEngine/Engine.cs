// Stand-in for the Unity player loop, written for this build; not Unity's code. The host and the
// tests drive it: Engine.Frame runs one frame of 1/60 s game time (Start, FixedUpdate with the
// physics step, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, destroys, scene
// loads). Scenes and Resources are built by the builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scripts of the GameObjects in the static objects list by reflection: Find looks a
	/// method up by name and caches it per type, and Call, CallByName and CallForResult invoke it
	/// and log any exception. ChangeHierarchy and DestroyNow compare activeInHierarchy over an
	/// object's whole tree to send Awake, OnEnable, OnDisable and OnDestroy. A coroutine is a stack
	/// of nested enumerators that Step drives to its next yield, and RunCoroutines resumes it in
	/// phase 0 (after physics), 1 (after Update) or 2 (after LateUpdate). Clone builds the whole
	/// copy first, then points references inside it at the copies.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int yieldFrame;
		internal float waitStart;
		internal bool done;
	}

	internal sealed class InvokeEntry
	{
		internal MonoBehaviour target;
		internal string methodName;
		internal float due, repeat;
	}

	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly List<Action> nextFrame = new List<Action>();
		static AsyncOperation pendingScene;
		static string pendingSceneName;

		public static Func<string, Type, Object> ResourceResolver;
		public static int frameCount;

		/// <summary>Registers the builder that creates the objects of a scene.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			sceneBuilders[name] = builder;
		}

		/// <summary>A GameObject that stands as an asset (a prefab): its scripts do not run until it is instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			objects.Remove(go);
			go.asset = true;
			return go;
		}

		/// <summary>Clears every object, timer, input and the clock, and reloads PlayerPrefs (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			nextFrame.Clear();
			sceneBuilders.Clear();
			pendingScene = null;
			ResourceResolver = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Load();
			Application.Reset();
		}

		// ---- life cycle ----

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && c.gameObject.activeInHierarchy)
			{
				Activate(b);
			}
		}

		static void Activate(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnableCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(Behaviour b)
		{
			if (b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void Refresh(Behaviour b)
		{
			if (b.gameObject.activeInHierarchy)
			{
				if (b.enabled)
				{
					Activate(b);
				}
				else
				{
					Deactivate(b);
				}
			}
		}

		static void Tree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Tree(child.gameObject, list);
			}
		}

		/// <summary>Applies a change of activity or parent and calls Awake/OnEnable/OnDisable where it changes activeInHierarchy.</summary>
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Tree(go, tree);
			bool[] before = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i])
				{
					continue;
				}
				foreach (Component c in tree[i].components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.destroyed)
					{
						continue;
					}
					if (now)
					{
						Activate(b);
					}
					else
					{
						Deactivate(b);
						StopCoroutines(b as MonoBehaviour, co => true);
					}
				}
			}
		}

		// ---- calls by name ----

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1)
						{
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a method by name, as SendMessage does; an exception is logged and the frame goes on.</summary>
		internal static bool CallByName(object target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				return false;
			}
			Invoke(target, m, value);
			return true;
		}

		/// <summary>Calls a method by name for its result (a coroutine started by name).</summary>
		internal static object CallForResult(object target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				Debug.LogError("Method " + name + " not found on " + target);
				return null;
			}
			return Invoke(target, m, value);
		}

		static object Invoke(object target, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m != null)
			{
				object result = Invoke(c, m, null);
				if (result is IEnumerator && c is MonoBehaviour)
				{
					StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
				}
			}
		}

		/// <summary>Sends a message to every active script (OnApplicationPause and the like).</summary>
		public static void Broadcast(string name, object value = null)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				CallByName(b, name, value);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.enabled && !b.destroyed)
						{
							list.Add(b);
						}
					}
				}
			}
			return list;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			return found;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			if (routine == null || !owner.gameObject.activeInHierarchy)
			{
				if (routine != null)
				{
					Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				}
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == owner && match(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					moved = false;
					co.stack.Clear();
				}
				if (co.done)
				{
					return;
				}
				if (!moved)
				{
					if (co.stack.Count > 0)
					{
						co.stack.Pop();
					}
					if (co.stack.Count == 0)
					{
						co.done = true;
						coroutines.Remove(co);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.stack.Push((IEnumerator)current);
					continue;
				}
				co.wait = current;
				co.yieldFrame = frameCount;
				co.waitStart = Time.time;
				return;
			}
		}

		static bool Ready(Coroutine co, int phase)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame)
			{
				return phase == 2;
			}
			if (w is WaitForFixedUpdate)
			{
				return phase == 0 && frameCount > co.yieldFrame;
			}
			if (phase != 1 || frameCount <= co.yieldFrame)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time - co.waitStart >= ((WaitForSeconds)w).seconds;
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).done;
			}
			if (w is AsyncOperation)
			{
				return ((AsyncOperation)w).isDone;
			}
			return true;
		}

		static void RunCoroutines(int phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.owner != null && Ready(co, phase))
				{
					Step(co);
				}
			}
		}

		internal static void Invoke(MonoBehaviour target, string methodName, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, methodName = methodName, due = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (!invokes.Contains(entry) || entry.due > Time.time)
				{
					continue;
				}
				if (entry.repeat > 0f)
				{
					entry.due += entry.repeat;
				}
				else
				{
					invokes.Remove(entry);
				}
				if (entry.target != null)
				{
					CallByName(entry.target, entry.methodName, null);
				}
			}
			invokes.RemoveAll(i => i.target == null);
		}

		// ---- the frame ----

		/// <summary>Runs an answer of a native plug-in at the start of the next frame, as its messages reach Unity.</summary>
		public static void NextFrame(Action action)
		{
			nextFrame.Add(action);
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.Advance(FrameTime);
			Action[] answers = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action answer in answers)
			{
				try
				{
					answer();
				}
				catch (Exception e)
				{
					LogException(e);
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			// Exactly one FixedUpdate and one physics step run in each frame while time runs,
			// unlike Unity, where the fixed timestep can give several or none in one frame.
			if (Time.timeScale > 0f)
			{
				foreach (MonoBehaviour b in Behaviours())
				{
					CallByName(b, "FixedUpdate", null);
				}
				Physics.Simulate();
				RunCoroutines(0);
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started)
				{
					CallByName(b, "Update", null);
				}
			}
			RunCoroutines(1);
			RunInvokes();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started)
				{
					CallByName(b, "LateUpdate", null);
				}
			}
			RunCoroutines(2);
			Input.EndFrame();
			foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
			{
				if (pending.Value <= Time.time)
				{
					pendingDestroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			}
			if (pendingScene != null)
			{
				LoadScene();
			}
		}

		/// <summary>Runs frames for the given seconds of game time (at least one frame), none after the frame in which the game quits.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !Application.isQuitting; i++)
			{
				Frame();
			}
		}

		// ---- scenes ----

		internal static AsyncOperation LoadLevel(string name)
		{
			if (!sceneBuilders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation { isDone = true };
			}
			pendingSceneName = name;
			pendingScene = new AsyncOperation();
			return pendingScene;
		}

		static void LoadScene()
		{
			AsyncOperation operation = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.keep && !go.destroyed)
				{
					DestroyNow(go);
				}
			}
			pendingDestroys.RemoveAll(p => p.Key == null);
			Application.loadedLevelName = pendingSceneName;
			Debug.Log("[Engine] scene " + pendingSceneName + " loaded");
			sceneBuilders[pendingSceneName]();
			operation.isDone = true;
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null)
			{
				pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				// An asset (a mesh, a texture) is only marked destroyed.
				if (obj is Component)
				{
					DestroyComponent((Component)obj);
				}
				obj.destroyed = true;
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			Tree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null)
					{
						Deactivate(b);
					}
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					DestroyComponent(c);
				}
				g.destroyed = true;
				objects.Remove(g);
			}
			Transform parent = go.transform.parent;
			if (parent != null)
			{
				parent.children.Remove(go.transform);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				Deactivate(b);
				if (b.awoken)
				{
					Call(b, "OnDestroy");
				}
				StopCoroutines(b as MonoBehaviour, co => true);
				invokes.RemoveAll(i => i.target == b);
			}
			c.destroyed = true;
			if (!(c is Transform))
			{
				c.gameObject.components.Remove(c);
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> created = new List<Component>();
			GameObject copy = CloneTree(source, map, created);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			if (parent != null)
			{
				copy.transform.Link(parent);
			}
			foreach (Component c in created)
			{
				Added(c);
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> created)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.SetActiveRaw(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component cc = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
					map[c] = cc;
					created.Add(cc);
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, map, created).transform.Link(copy.transform);
			}
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Engine).Assembly;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
			{
				bool all = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Behaviour) && f.Name != "isEnabled" || (f.IsInitOnly || f.IsNotSerialized) && !all)
					{
						continue;
					}
					if (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
					{
						f.SetValue(target, CopyValue(f.GetValue(source), map));
					}
				}
			}
			if (source is Transform)
			{
				Transform s = (Transform)source, d = (Transform)target;
				d.localPosition = s.localPosition;
				d.localRotation = s.localRotation;
				d.localScale = s.localScale;
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			// A single-target delegate bound to an object being cloned is rebound to that object's
			// copy, unlike Unity, whose Instantiate copies only serialized data and so carries no
			// plain delegate field over.
			if (value is Delegate)
			{
				Delegate d = (Delegate)value;
				if (d.Target is Object && map.TryGetValue(d.Target, out mapped) && d.GetInvocationList().Length == 1)
				{
					return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
				}
				return value;
			}
			Type type = value.GetType();
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(type))
			{
				object copy = type.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value) : Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
