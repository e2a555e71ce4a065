// Stand-in for Unity's Animator (the engine does not run here): parameters by hash, triggers, and
// a controller's state machine read from the stand-in's own JSON format (see README):
// states carry StateMachineBehaviour instances, transitions carry conditions on parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public struct AnimatorStateInfo
	{
		public int shortNameHash;
		/// <summary>
		/// Matches only the short name hash, while Unity's IsName also accepts the full path name,
		/// such as "Base Layer.State".
		/// </summary>
		public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
	}

	/// <summary>
	/// Plain class made with Activator.CreateInstance, one per state and animator, whereas Unity's
	/// StateMachineBehaviour derives from ScriptableObject.
	/// </summary>
	public class StateMachineBehaviour
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class RuntimeAnimatorController : Object
	{
		internal class Condition
		{
			public string parameter;
			public string op; // "if", "ifnot", ">", "<", "==", "!="
			public float value;
		}

		internal class Transition
		{
			public string from, to;
			public List<Condition> conditions = new List<Condition>();
		}

		internal class Layer
		{
			public string name, defaultState;
			public Dictionary<string, List<string>> states = new Dictionary<string, List<string>>();
			public List<Transition> any = new List<Transition>();
			public List<Transition> transitions = new List<Transition>();
		}

		internal Dictionary<string, AnimatorControllerParameterType> parameters = new Dictionary<string, AnimatorControllerParameterType>();
		internal List<Layer> layers = new List<Layer>();

		public static RuntimeAnimatorController FromJson(string name, string json)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController { name = name };
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement;
				foreach (JsonProperty p in root.GetProperty("parameters").EnumerateObject())
				{
					c.parameters[p.Name] = (AnimatorControllerParameterType)Enum.Parse(typeof(AnimatorControllerParameterType), p.Value.GetString());
				}
				foreach (JsonElement l in root.GetProperty("layers").EnumerateArray())
				{
					Layer layer = new Layer { name = l.GetProperty("name").GetString(), defaultState = l.GetProperty("default").GetString() };
					foreach (JsonProperty s in l.GetProperty("states").EnumerateObject())
					{
						layer.states[s.Name] = s.Value.EnumerateArray().Select(x => x.GetString()).ToList();
					}
					JsonElement list;
					if (l.TryGetProperty("any", out list)) layer.any = list.EnumerateArray().Select(t => c.ReadTransition(t, layer)).ToList();
					if (l.TryGetProperty("transitions", out list)) layer.transitions = list.EnumerateArray().Select(t => c.ReadTransition(t, layer)).ToList();
					if (!layer.states.ContainsKey(layer.defaultState)) throw new FormatException(name + ": unknown default state " + layer.defaultState);
					c.layers.Add(layer);
				}
			}
			return c;
		}

		Transition ReadTransition(JsonElement e, Layer layer)
		{
			JsonElement from;
			Transition t = new Transition { to = e.GetProperty("to").GetString() };
			if (e.TryGetProperty("from", out from)) t.from = from.GetString();
			if (!layer.states.ContainsKey(t.to) || t.from != null && !layer.states.ContainsKey(t.from))
			{
				throw new FormatException(name + ": transition between unknown states " + t.from + " -> " + t.to);
			}
			JsonElement when;
			if (e.TryGetProperty("when", out when))
			{
				foreach (JsonElement w in when.EnumerateArray()) t.conditions.Add(ReadCondition(w.GetString()));
			}
			return t;
		}

		Condition ReadCondition(string text)
		{
			Condition c = new Condition();
			foreach (string op in new[] { "==", "!=", ">", "<" })
			{
				int i = text.IndexOf(op, StringComparison.Ordinal);
				if (i > 0)
				{
					c.parameter = text.Substring(0, i).Trim();
					c.op = op;
					c.value = float.Parse(text.Substring(i + op.Length).Trim(), CultureInfo.InvariantCulture);
					break;
				}
			}
			if (c.op == null)
			{
				c.op = text.StartsWith("!") ? "ifnot" : "if";
				c.parameter = text.TrimStart('!').Trim();
			}
			if (!parameters.ContainsKey(c.parameter)) throw new FormatException(name + ": unknown parameter " + c.parameter);
			return c;
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;

		[NonSerialized] Dictionary<int, float> floats = new Dictionary<int, float>();
		[NonSerialized] Dictionary<int, int> ints = new Dictionary<int, int>();
		[NonSerialized] Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[NonSerialized] HashSet<int> triggers = new HashSet<int>();
		[NonSerialized] string[] current;
		[NonSerialized] Dictionary<string, StateMachineBehaviour>[] behaviours;
		[NonSerialized] RuntimeAnimatorController running;

		public static int StringToHash(string name)
		{
			// FNV-1a: a stable hash, the same for every run
			unchecked
			{
				int h = (int)2166136261;
				foreach (char ch in name) h = (h ^ ch) * 16777619;
				return h;
			}
		}

		void EnsureState()
		{
			if (floats == null)
			{
				floats = new Dictionary<int, float>();
				ints = new Dictionary<int, int>();
				bools = new Dictionary<int, bool>();
				triggers = new HashSet<int>();
			}
		}

		/// <summary>
		/// Any id is stored and read here, and an unknown one reads as zero or false without a
		/// word, whereas Unity logs a warning for a parameter the controller lacks and ignores the
		/// set.
		/// </summary>
		public void SetFloat(int id, float value) { EnsureState(); floats[id] = value; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public float GetFloat(int id) { EnsureState(); float v; return floats.TryGetValue(id, out v) ? v : 0f; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public void SetInteger(int id, int value) { EnsureState(); ints[id] = value; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public int GetInteger(int id) { EnsureState(); int v; return ints.TryGetValue(id, out v) ? v : 0; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public void SetBool(int id, bool value) { EnsureState(); bools[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public bool GetBool(int id) { EnsureState(); bool v; return bools.TryGetValue(id, out v) && v; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public void SetTrigger(int id) { EnsureState(); triggers.Add(id); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { EnsureState(); triggers.Remove(id); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }

		/// <summary>Stand-in only: whether a trigger is still waiting for a transition.</summary>
		public bool IsTriggerSet(string name) { EnsureState(); return triggers.Contains(StringToHash(name)); }

		/// <summary>Stand-in only: the current state of a layer, or null before the first step.</summary>
		public string CurrentState(int layer = 0) { return current == null ? null : current[layer]; }

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			return behaviours == null ? null : behaviours.SelectMany(d => d.Values).OfType<T>().FirstOrDefault();
		}

		AnimatorStateInfo Info(string state) { return new AnimatorStateInfo { shortNameHash = StringToHash(state) }; }

		StateMachineBehaviour[] StateBehaviours(int layer, string state)
		{
			return runtimeAnimatorController.layers[layer].states[state].Select(n => behaviours[layer][state + "/" + n]).ToArray();
		}

		internal void Step()
		{
			if (runtimeAnimatorController == null) return;
			EnsureState();
			if (running != runtimeAnimatorController) Begin();
			for (int l = 0; l < current.Length; l++)
			{
				if (destroyed || running != runtimeAnimatorController) return;
				RuntimeAnimatorController.Layer layer = runtimeAnimatorController.layers[l];
				// Transitions switch state at once within one step, with no exit time, duration or
				// blend, so exit, state change and enter all happen in the same call. An any-state
				// transition never leads back into the current state here, whereas Unity can allow
				// a transition to self.
				RuntimeAnimatorController.Transition taken =
					layer.any.FirstOrDefault(t => t.to != current[l] && Holds(t))
					?? layer.transitions.FirstOrDefault(t => t.from == current[l] && Holds(t));
				if (taken == null)
				{
					foreach (StateMachineBehaviour b in StateBehaviours(l, current[l])) Engine.Guard(this, () => b.OnStateUpdate(this, Info(current[l]), l));
					continue;
				}
				foreach (var c in taken.conditions)
				{
					if (runtimeAnimatorController.parameters[c.parameter] == AnimatorControllerParameterType.Trigger) triggers.Remove(StringToHash(c.parameter));
				}
				string old = current[l];
				foreach (StateMachineBehaviour b in StateBehaviours(l, old)) Engine.Guard(this, () => b.OnStateExit(this, Info(old), l));
				current[l] = taken.to;
				foreach (StateMachineBehaviour b in StateBehaviours(l, taken.to)) Engine.Guard(this, () => b.OnStateEnter(this, Info(taken.to), l));
			}
		}

		void Begin()
		{
			running = runtimeAnimatorController;
			int n = running.layers.Count;
			current = new string[n];
			behaviours = new Dictionary<string, StateMachineBehaviour>[n];
			for (int l = 0; l < n; l++)
			{
				behaviours[l] = new Dictionary<string, StateMachineBehaviour>();
				foreach (var state in running.layers[l].states)
				{
					foreach (string typeName in state.Value)
					{
						Type type = FindType(typeName);
						if (type == null) throw new InvalidOperationException("No StateMachineBehaviour named " + typeName);
						behaviours[l][state.Key + "/" + typeName] = (StateMachineBehaviour)Activator.CreateInstance(type);
					}
				}
				current[l] = running.layers[l].defaultState;
			}
			for (int l = 0; l < n; l++)
			{
				string s = current[l];
				int layer = l;
				foreach (StateMachineBehaviour b in StateBehaviours(l, s)) Engine.Guard(this, () => b.OnStateEnter(this, Info(s), layer));
			}
		}

		static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name, false);
				if (t != null && typeof(StateMachineBehaviour).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		bool Holds(RuntimeAnimatorController.Transition t)
		{
			foreach (var c in t.conditions)
			{
				int id = StringToHash(c.parameter);
				var type = runtimeAnimatorController.parameters[c.parameter];
				float value = type == AnimatorControllerParameterType.Float ? GetFloat(id) : GetInteger(id);
				bool ok;
				switch (c.op)
				{
					case "if": ok = type == AnimatorControllerParameterType.Trigger ? triggers.Contains(id) : GetBool(id); break;
					case "ifnot": ok = !GetBool(id); break;
					case ">": ok = value > c.value; break;
					case "<": ok = value < c.value; break;
					case "==": ok = value == c.value; break;
					default: ok = value != c.value; break;
				}
				if (!ok) return false;
			}
			return true;
		}
	}
}
