/*
 * Each frame, shows the defence items only when the game is on and not paused, the human team is
 * defending or in kickoff, and its player closest to the ball is a FieldPlayer ready to tackle
 * with no cooldown and not atomic. Otherwise it hides them.
 */
using UnityEngine;

public class MainPanelDefence : MonoBehaviour {
	public GameObject items;
	bool showing {
		get {
			return items.activeSelf;
		}
	}

	SoccerTeam team {
		get {
			// Returns null before a pitch exists, so callers must check for it.
			if (PitchBuilder.instance.pitch == null) {
				return null;
			}
			return PitchBuilder.instance.pitch.GetHumanTeam();
		}
	}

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
		if (team == null) {
			Debug.Log("Null team");
			return;
		}
		if (!team.Pitch().Paused() &&
			team.Pitch().GameOn() &&
			(team.IsDefending() || team.InKickoff())) {
			// The as-test guards the cast that follows; a closest player that is not a FieldPlayer
			// keeps the panel hidden.
			if ((team.PlayerClosestToBall() as FieldPlayer) != null &&
			   ((FieldPlayer)team.PlayerClosestToBall()).isReadyForNextTackle() &&
			 team.PlayerClosestToBall().cooldown <= 0 &&
			    !team.PlayerClosestToBall().GetAtomic() ) {
				// SetActive is called only when visibility actually changes.
				if (!showing) {
					Show();
				}
				return;
			}
		}
		if (showing) {
			Hide();
		}
	}

}
