/*
 * Mirrors the attack panel for defencePlayMaker, without sounds, animations or tutorial checks.
 * Added moves become buttons under container, clicking any button asks for an undo, and Done
 * closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefencePanel : MonoBehaviour {
	public GameObject buttonPrefab;
	public DefencePlayMaker defencePlayMaker;
	public Transform container;

	public List<PlayerActionButton> buttons;

	private void Start() {
		defencePlayMaker.onDesignPlay += Show;
		defencePlayMaker.onActionAdded += ActionAdded;
		defencePlayMaker.onClear += Clear;

		Clear();
		Hide();
	}

	private void Clear() {
		buttons = new List<PlayerActionButton>();
		foreach (Transform item in container) {
			GameObject.Destroy(item.gameObject);
		}
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	private void ActionAdded(PlayerAction action) {
		GameObject newObj = Instantiate(buttonPrefab, container);
		PlayerActionButton pap = newObj.GetComponent<PlayerActionButton>();
		pap.Set(action);
		pap.onClick += OnClick;
		buttons.Add(pap);
	}

	/// <summary>
	/// Undoes whichever button was clicked, and works in tutorials too.
	/// </summary>
	private void OnClick(PlayerAction action) {
		defencePlayMaker.Undo();
	}

	public void OnDone() {
		defencePlayMaker.Done();
		Hide();
	}
}
