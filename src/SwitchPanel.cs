/*
 * A panel of profile buttons for swapping the selected player with a free player from the deck.
 * Setup binds the team and buttons once. Show fills the buttons with free players, and a click
 * asks the team to switch players and then clears the selection.
 */
using UnityEngine;

public class SwitchPanel : MonoBehaviour {
	public ProfileButton[] buttons;
	SoccerTeam team;
	// Use this for initialization
	public void Setup () {
		// The team check makes Setup run its body once, so repeated Show calls do not attach click
		// handlers again.
		if (team == null) {
			team = PitchBuilder.instance.pitch.GetTeam(PitchBuilder.instance.color);
			buttons = GetComponentsInChildren<ProfileButton>();
			foreach (ProfileButton button in buttons) {
				button.onClick += OnClick;
			}
		}
	}

	public void Show(bool show) {
		Setup();
		gameObject.SetActive(show);
		if (show) {
			Deck deck = PitchBuilder.instance.GetDeck();
			var freePlayers = deck.GetFreePlayers();
			// Button k shows free player k, so the deck needs at least as many free players as
			// there are buttons.
			for (int k = 0; k < buttons.Length; k++) {
				buttons[k].SetPlayer(freePlayers[k]);
			}
		}
	}

	public PlayerSelector selector;

	public void OnClick(PlayerProperties properties) {
		Debug.Log("Switch!");
		// A click with no selected player does nothing.
		if (selector.selectedPlayer == null) {
			return;
		}
		team.Switch(selector.selectedPlayer, properties.player);
		selector.Deselect();
	}
}
