// Stand-in for Unity's player loop (the engine does not run here): scenes, the lifecycle callbacks
// in Unity's order, coroutines, time, destruction and Instantiate's deep copy. The host calls
// Engine.Step once a frame; a frame is one fixed step of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal class SceneData
	{
		public string name;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal bool done;
	}

	public static class Engine
	{
		public const float FixedStep = 0.02f;

		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData building;
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly HashSet<Behaviour> enabledCalled = new HashSet<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Tuple<Object, float>> destroyQueue = new List<Tuple<Object, float>>();
		static float fixedAccumulator;
		internal static bool inFixedUpdate;

		/// <summary>Forgets every scene, object, coroutine and clock, as a new run of the player.</summary>
		public static void Reset()
		{
			foreach (SceneData s in scenes.ToList()) UnloadScene(s);
			building = null;
			pendingStart.Clear();
			awoken.Clear();
			started.Clear();
			enabledCalled.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.ResetLoads();
			PlayerPrefs.Reload();
		}

		/// <summary>Runs frames until the given unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FixedStep));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			SceneManagement.SceneManager.ProcessLoads();
			RunStarts();
			// Each frame adds exactly one fixed step times timeScale, so FixedUpdate runs once per
			// frame at timeScale 1, twice at 2 (0.04 added), and every other frame at 0.5 (0.01
			// per frame reaches 0.02 on the second). In Unity, frames vary in length, so a frame
			// may run several fixed steps or none.
			fixedAccumulator += FixedStep * Time.timeScale;
			while (fixedAccumulator >= FixedStep - 1e-6f)
			{
				fixedAccumulator -= FixedStep;
				Time.fixedTime += FixedStep;
				inFixedUpdate = true;
				Call("FixedUpdate");
				foreach (Animator a in Live<Animator>().Where(a => a.updateMode == AnimatorUpdateMode.AnimatePhysics)) Guard(a, a.Step);
				inFixedUpdate = false;
				Physics.Simulate(FixedStep);
			}
			Call("Update");
			RunCoroutines();
			foreach (Animator a in Live<Animator>().Where(a => a.updateMode != AnimatorUpdateMode.AnimatePhysics)) Guard(a, a.Step);
			Call("LateUpdate");
			// OnPreRender goes to every live behaviour on an object that has a Camera, whether or
			// not that Camera component is enabled. Nothing is drawn. Unity calls it only before a
			// camera renders, which a disabled camera does not.
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.GetComponent<Camera>() != null).ToList()) Invoke(b, "OnPreRender");
			ProcessDestroys();
		}

		internal static SceneData SceneForNewObject()
		{
			if (building != null) return building;
			return scenes.Count > 0 ? scenes[0] : null;
		}

		internal static SceneData NewScene(string name)
		{
			SceneData s = new SceneData { name = name };
			scenes.Add(s);
			return s;
		}

		/// <summary>Stand-in only: every object of the loaded scenes, in hierarchy order.</summary>
		public static IEnumerable<GameObject> Objects() { return AllObjects(); }

		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (SceneData s in scenes.ToList())
			{
				foreach (GameObject r in s.roots.ToList())
				{
					foreach (GameObject g in Descendants(r)) yield return g;
				}
			}
		}

		static IEnumerable<GameObject> Descendants(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform.children.ToList())
			{
				foreach (GameObject d in Descendants(c.gameObject)) yield return d;
			}
		}

		internal static void SetSceneOfChildren(Transform t)
		{
			foreach (Transform c in t.children)
			{
				c.gameObject.sceneData = t.gameObject.sceneData;
				SetSceneOfChildren(c);
			}
		}

		/// <summary>The enabled behaviours of type T on active objects, in hierarchy order.</summary>
		internal static List<T> Live<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach (GameObject g in AllObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToList())
				{
					if (c is T && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabledFlag)) result.Add((T)c);
				}
			}
			return result;
		}

		// ---- lifecycle ----

		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo>();

		static MethodInfo Method(Type type, string name)
		{
			var key = Tuple.Create(type, name);
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract);
				if (m != null) break;
			}
			methodCache[key] = m;
			return m;
		}

		internal static bool Has(MonoBehaviour b, string name) { return Method(b.GetType(), name) != null; }

		internal static object Invoke(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		internal static void Guard(Object context, Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void Call(string name)
		{
			// Behaviours are called in hierarchy order. Unity guarantees no order between scripts
			// beyond its Script Execution Order settings, and those settings are not read here.
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				if (b.destroyed || !b.enabledFlag || !b.gameObject.activeInHierarchy || !started.Contains(b)) continue;
				Invoke(b, name);
			}
		}

		internal static void Activate(GameObject g)
		{
			if (building != null && g.sceneData == building) return; // the builder activates its scene when it is done
			foreach (GameObject d in Descendants(g))
			{
				if (!d.activeInHierarchy) continue;
				foreach (Component c in d.components.ToList()) ActivateComponent(c);
			}
		}

		internal static void ActivateScene(SceneData s)
		{
			foreach (GameObject r in s.roots.ToList())
			{
				foreach (GameObject d in Descendants(r))
				{
					if (!d.activeInHierarchy) continue;
					foreach (Component c in d.components.ToList()) ActivateComponent(c);
				}
			}
		}

		internal static void ActivateComponent(Component c)
		{
			if (building != null && c.gameObject.sceneData == building) return;
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				Behaviour plain = c as Behaviour;
				if (plain != null) enabledCalled.Add(plain);
				return;
			}
			if (awoken.Add(b)) Invoke(b, "Awake");
			if (b.enabledFlag && !b.destroyed && b.gameObject.activeInHierarchy && enabledCalled.Add(b))
			{
				Invoke(b, "OnEnable");
				if (!started.Contains(b) && !pendingStart.Contains(b)) pendingStart.Add(b);
			}
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (GameObject d in Descendants(g))
			{
				foreach (Component c in d.components.ToList()) DeactivateComponent(c);
			}
		}

		static void DeactivateComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			Behaviour plain = c as Behaviour;
			if (plain == null || !enabledCalled.Remove(plain) || b == null) return;
			coroutines.RemoveAll(r => r.owner == b);
			Invoke(b, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.enabledFlag) ActivateComponent(b);
			else if (enabledCalled.Remove(b) && b is MonoBehaviour) Invoke((MonoBehaviour)b, "OnDisable");
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				List<MonoBehaviour> list = pendingStart.ToList();
				pendingStart.Clear();
				foreach (MonoBehaviour b in list)
				{
					if (b.destroyed || !started.Add(b)) continue;
					if (!b.enabledFlag || !b.gameObject.activeInHierarchy)
					{
						started.Remove(b);
						continue;
					}
					object r = Invoke(b, "Start");
					IEnumerator routine = r as IEnumerator;
					if (routine != null) StartCoroutine(b, routine);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c == null) return;
			c.done = true;
			coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where(r => r.owner == owner).ToList()) StopCoroutine(c);
		}

		/// <summary>
		/// A yield value of any type not checked here resumes at the next frame's coroutine pass
		/// after Update, as null does. In Unity, a WaitForFixedUpdate resumes after the fixed step
		/// instead, and a WaitForEndOfFrame after the frame is drawn.
		/// </summary>
		static bool Ready(object wait)
		{
			if (wait == null) return true;
			WaitForSeconds s = wait as WaitForSeconds;
			if (s != null) return Time.time >= s.until;
			WaitForSecondsRealtime rs = wait as WaitForSecondsRealtime;
			if (rs != null) return Time.unscaledTime >= rs.until;
			WaitUntil u = wait as WaitUntil;
			if (u != null) return u.predicate();
			Coroutine inner = wait as Coroutine;
			if (inner != null) return inner.done;
			return true;
		}

		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c.stack.Push(nested);
					continue;
				}
				WaitForSeconds s = y as WaitForSeconds;
				if (s != null) s.until = Time.time + s.seconds;
				WaitForSecondsRealtime rs = y as WaitForSecondsRealtime;
				if (rs != null) rs.until = Time.unscaledTime + rs.seconds;
				c.waitingFor = y;
				return;
			}
			c.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed) { coroutines.Remove(c); continue; }
				bool ready;
				try { ready = Ready(c.waitingFor); }
				catch (Exception e) { Debug.LogException(e); c.done = true; coroutines.Remove(c); continue; }
				if (!ready) continue;
				Advance(c);
				if (c.done) coroutines.Remove(c);
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(Tuple.Create(obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			foreach (var d in destroyQueue.ToList())
			{
				if (d.Item2 > Time.time + 1e-6f) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Item1);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.destroyed) return;
			GameObject g = obj as GameObject;
			if (g != null)
			{
				if (g.activeInHierarchy) Deactivate(g);
				foreach (GameObject d in Descendants(g).ToList())
				{
					foreach (Component c in d.components.ToList()) Dispose(c);
					d.destroyed = true;
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				else if (g.sceneData != null) g.sceneData.roots.Remove(g);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DeactivateComponent(comp);
				Dispose(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void Dispose(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				coroutines.RemoveAll(r => r.owner == b);
				pendingStart.Remove(b);
				if (awoken.Remove(b)) Invoke(b, "OnDestroy");
				started.Remove(b);
			}
			c.destroyed = true;
		}

		internal static void UnloadScene(SceneData s)
		{
			foreach (GameObject r in s.roots.ToList()) DestroyNow(r);
			scenes.Remove(s);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			Component sourceComponent = original as Component;
			if (source == null && sourceComponent != null) source = sourceComponent.gameObject;
			if (source == null) return original.CloneAsset();

			Dictionary<object, object> map = new Dictionary<object, object>();
			SceneData savedBuilding = building;
			GameObject copy;
			try
			{
				building = new SceneData { name = "(clone)" };
				copy = CopyHierarchy(source, map);
				foreach (var pair in map.ToList())
				{
					if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			finally
			{
				building = savedBuilding;
			}
			copy.name = source.name + "(Clone)";
			copy.sceneData = null;
			copy.transform.parentTransform = null;
			Transform t = copy.transform;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
				copy.sceneData = parent.gameObject.sceneData;
				if (parent.gameObject.isAsset) copy.isAsset = true;
				if (placement == null && worldPositionStays)
				{
					Vector3 p = t.localPosition;
					Quaternion r = t.localRotation;
					t.position = p;
					t.rotation = r;
				}
			}
			else
			{
				copy.sceneData = SceneForNewObject();
				if (copy.sceneData != null) copy.sceneData.roots.Add(copy);
			}
			SetSceneOfChildren(t);
			if (placement != null)
			{
				t.position = placement.Item1;
				t.rotation = placement.Item2;
			}
			if (copy.activeInHierarchy) Activate(copy);
			return sourceComponent != null ? (Object)map[sourceComponent] : copy;
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.components.Clear();
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				if (n is Transform) copy.transform = (Transform)n;
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CopyHierarchy(child.gameObject, map);
				cc.sceneData = null;
				cc.transform.parentTransform = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static readonly Assembly stubAssembly = typeof(Engine).Assembly;

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == stubAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engineType) continue;
					if (f.Name == "children" || f.Name == "parentTransform") continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!engineType && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (f.Name.Contains("k__BackingField") && !engineType) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map, bool engineType)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			// a listener on a copied component moves to the copy's component, as Unity's persistent listeners do
			Delegate call = value as Delegate;
			if (call != null && call.Target != null && map.TryGetValue(call.Target, out mapped)) return Delegate.CreateDelegate(t, mapped, call.Method);
			Events.UnityEvent sourceEvent = value as Events.UnityEvent;
			if (sourceEvent != null)
			{
				Events.UnityEvent copiedEvent = (Events.UnityEvent)Activator.CreateInstance(t);
				foreach (Events.UnityAction listener in sourceEvent.listeners) copiedEvent.listeners.Add((Events.UnityAction)CopyValue(listener, map, true));
				return copiedEvent;
			}
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType || value is Delegate) return value;
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, engineType), i);
				return n;
			}
			if (value is IList && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) n.Add(CopyValue(o, map, engineType));
				return n;
			}
			// A public or [SerializeField] field of a game type that holds a class without
			// [Serializable] gives the copy the same instance as the original. Unity does not
			// serialize such a field, so its clone keeps whatever its own initializer gives.
			if (engineType || !t.IsDefined(typeof(SerializableAttribute), false)) return value;
			object copy = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) f.SetValue(copy, CopyValue(f.GetValue(value), map, false));
			}
			return copy;
		}
	}
}
