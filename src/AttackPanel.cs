/*
 * Builds the attack move list UI from attackPlayMaker events: each added move becomes a button
 * under container, and clicking any button asks the play maker to undo. The play maker drives
 * everything through the events hooked up in Start, including clearing, nudge and full-list
 * animations, and opening the panel with a break number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class AttackPanel : MonoBehaviour {
	public GameObject buttonPrefab;
	public AttackPlayMaker attackPlayMaker;
	public Transform container;
	public GameObject editorPanel;
	public Animator breaksAnim, animator;

	public List<PlayerActionButton> buttons;

	/// <summary>
	/// Subscribes before clearing and hiding, so the panel starts empty and inactive and waits for
	/// onDesignPlay to open it.
	/// </summary>
	private void Start() {
		attackPlayMaker.onDesignPlay += Show;
		attackPlayMaker.onActionAdded += ActionAdded;
		attackPlayMaker.onNudge += Nudge;
		attackPlayMaker.onActionsFull += VScale;
		attackPlayMaker.onClear += Clear;

		Clear();
		Hide();
	}

	/// <summary>
	/// Swaps in a fresh list and destroys every child of container.
	/// </summary>
	private void Clear() {
		buttons = new List<PlayerActionButton>();
		foreach (Transform item in container) {
			GameObject.Destroy(item.gameObject);
		}
	}

	public void Show(int breakNum) {
		gameObject.SetActive(true);
		// If a parent is inactive, SetActive(true) leaves the object inactive, and StartCoroutine
		// would fail there.
		if (!gameObject.activeInHierarchy) return;
		StartCoroutine(AfterShow(breakNum));

		if (!Application.isEditor) {
			editorPanel.SetActive(false);
		}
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

		AudioManager.instance.Play(AudioManager.AudioEvent.ActionAdded);
	}

	/// <summary>
	/// Calls Undo whichever button was clicked; during a tutorial it does nothing and plays no
	/// sound.
	/// </summary>
	private void OnClick(PlayerAction action) {
		if (PitchBuilder.instance.pitch.InTutorial()) return;
		attackPlayMaker.Undo();

		AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
	}

	public void OnDone() {
		attackPlayMaker.Done();
		AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
		Hide();
	}

	/// <summary>
	/// Waits one frame after activation before passing the break number to breaksAnim.
	/// </summary>
	private IEnumerator AfterShow(int num) {
		yield return true;
		SetBreak(num);
	}

	public void SetBreak(int num) {
		breaksAnim.SetFloat("break", num);
	}

	private static readonly int NUDGE = Animator.StringToHash("Nudge");

	public void Nudge() {
		animator.SetTrigger(NUDGE);
	}

	private static readonly int V_SCALE = Animator.StringToHash("VScale");

	public void VScale() {
		animator.SetTrigger(V_SCALE);
	}
}
