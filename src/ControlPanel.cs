/*
 * Shows the human team's selected player and a context-dependent action button. Start waits until
 * the pitch exists and hides the panel in variant A; otherwise it subscribes to selection changes.
 * Update relabels the button each frame from the team's attack or defence state, and OnAction
 * sends the matching control trigger. Show(true) runs Start again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ControlPanel : MonoBehaviour {
	SoccerTeam team;
	public ProfileButton profileButton;
	public Text actionButtonText;
	public Button actionButton;
	PlayerProperties properties;
	// Use this for initialization
	IEnumerator Start () {
		// A non-null team means the selection handler is already attached, so a repeated Start
		// from Show(true) does not subscribe it twice.
		if (team == null) {
			// WaitUntil checks the condition once per frame until PitchBuilder has assigned a
			// pitch.
			yield return new WaitUntil( () => (PitchBuilder.instance.pitch != null));
			// In variant A the team is never stored, so each later Show(true) repeats this check
			// and hides the panel again.
			if (PitchBuilder.instance.pitch.variant == SoccerPitch.GameVariants.A) {
				Show(false);
				yield break;
			}
			team = PitchBuilder.instance.pitch.GetHumanTeam();
			team.onChangeSelectedPlayer += OnControllingPlayerChange;
		}
	}

	void OnControllingPlayerChange(PlayerProperties properties) {
		// A null selection leaves the previously shown player and stored properties in place.
		if (properties == null) {
			return;
		}
		this.properties = properties;
		profileButton.SetPlayer(properties);
	}

	public void Show(bool show) {
		gameObject.SetActive(show);
		if (show) {
			StartCoroutine(Start());
		}
	}

	// Update is called once per frame
	void Update () {
		if (properties == null) {
			return;
		}
		// Attacking is checked first; when the team neither attacks nor defends, the label is
		// cleared.
		if (properties.player.Team().IsAttacking()) {
			actionButtonText.text = "Kick";
		}
		else if (properties.player.Team().IsDefending()) {
			actionButtonText.text = "Tackle";
		}
		else {
			actionButtonText.text = string.Empty;
		}
	}

	public void OnAction() {
		if (properties == null) {
			return;
		}
		// When the team is neither attacking nor defending, no trigger is sent.
		if (properties.player.Team().IsAttacking()) {
			ControlTriggers.instance.SetTrigger(ControlTriggers.Trigger.Kick);
		}
		else if (properties.player.Team().IsDefending()) {
			ControlTriggers.instance.SetTrigger(ControlTriggers.Trigger.Tackle);
		}
	}
}
