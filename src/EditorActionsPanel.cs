/*
 * Lets an editor step through play book sequences by index, using plus and minus buttons or typed
 * input, and loads each one into the AttackPlayMaker. It can also save the maker's current
 * sequence back to the play book.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorActionsPanel : MonoBehaviour {
	int _selected;
	int selected {
		get {
			return _selected;
		}
		set {
			// Clamps to a valid play book index. For example, with a count of 5, a value of 7
			// becomes 4 and -1 becomes 0. The input field is then rewritten with the result.
			_selected = Mathf.Clamp(value, 0, PlayBook.instance.count - 1);
			inputField.text = _selected.ToString();
		}
	}
	public InputField inputField;
	public AttackPlayMaker attackPlayMaker;

	public void OnPlus() {
		selected++;
		Load();
	}

	public void OnMinus() {
		selected--;
		Load();

	}

	public void OnValueChanged() {
		int value;
		// Text that is not a number is replaced with the current index, and nothing is loaded.
		if (!int.TryParse(inputField.text, out value)) {
			inputField.text = selected.ToString();
			return;
		}
		selected = value;
		Load();
	}
	public void OnSave() {
		Debug.Log("Save");
		PlayBook.instance.SaveActionSequence(attackPlayMaker.sequence);
	}

	void Load() {
		Load(selected);
	}

	void Load(int i) {
		inputField.text = i.ToString();
		// Existing actions are cleared first so the loaded sequence does not add to them.
		attackPlayMaker.ClearActions();
		ActionSequence seq = PlayBook.instance.LoadSequence(attackPlayMaker.team, selected);
		attackPlayMaker.LoadActionSequence(seq);
	}
}
