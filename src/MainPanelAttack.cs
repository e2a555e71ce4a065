/*
 * Controls the human team's attack panel. Start waits for the pitch and subscribes to the attack
 * and defence design events, hiding the items while a play is being designed and showing them
 * again when it is done. Update re-decides visibility every frame from game, tutorial and pause
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainPanelAttack : MonoBehaviour {

	/// <summary>
	/// Re-read on every access, so it needs a pitch; Update checks for one before using it.
	/// </summary>
	SoccerTeam team {
		get {
			return PitchBuilder.instance.pitch.GetHumanTeam();
		}
	}
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitUntil( () => (PitchBuilder.instance.pitch != null));
		PitchBuilder.instance.pitch.onDesignAttack += OnDesignPlay;
		PitchBuilder.instance.pitch.onDesignAttackDone += OnCompleteDesign;
		PitchBuilder.instance.pitch.onDesignDefence += OnDesignPlay;
		PitchBuilder.instance.pitch.onDesignDefenceDone += OnCompleteDesign;
	}


	void OnDesignPlay(SoccerTeam team) {
		Hide();
	}

	void OnCompleteDesign() {
		Show();
	}

	public GameObject items;

	void Hide() {
		items.SetActive(false);
	}

	void Show() {
		items.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
		if (PitchBuilder.instance.pitch == null) {
			return;
		}
		// Hidden unless the game is on, the team is not defending or in kickoff, and it has an
		// action sequence to run.
		if (!team.Pitch().GameOn() || team.IsDefending() ||
			team.InKickoff() || !team.HasActionSequence()) {
			Hide();
			return;
		}
		// During a tutorial, the panel stays hidden until the tutorializer allows the Smart
		// trigger.
		if (team.Pitch().InTutorial() &&
			!PitchBuilder.instance.tutorializer.AllowTrigger(
				ControlTriggers.Trigger.Smart)) {
			Hide();
			return;
		}
		if (team.Pitch().Paused()) {
			Hide();
			return;
		}
		// Reached only when none of the hide conditions above apply.
		Show();
	}
}
