/*
 * Show sets the title and win animation; OnClick starts a new competition, unloads the soccer
 * scene and opens the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LeagueEndPanel : MonoBehaviour {
	private Competition competition {
		get {
			return user.competition;
		}
	}
	
	public Text title;

	public User user;
	public Animator anim;

	private static string TEMPLATE = "You took the %P place!";
	private string[] places = new string[] {"1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "last"};

	public void OnClick () {
		AudioManager.instance.Play (AudioManager.AudioEvent.ButtonClick);
		competition.NewCompetition ();
		Hide ();
		SceneManager.UnloadSceneAsync ("soccer");
		MenuManager.instance.Show (MenuManager.instance.mainMenu);
	}

	public void Show () {
		gameObject.SetActive (true);
		
		AudioManager.instance.Play (AudioManager.AudioEvent.StopMusic);
		AudioManager.instance.Play (AudioManager.AudioEvent.AtmosBreak);

		int p = (int)competition.GetRank (user.team) - 1;
		// Replaces the %P marker with the place word of the user's rank (First is index 0), e.g.
		// index 1 gives "You took the 2nd place!".
		title.text = TEMPLATE.Replace ("%P", places[p]);
		// Indices 0 to 2, the top three places, set Win to true.
		anim.SetBool ("Win", p <= 2);
	}
	
	public void Hide () {
		gameObject.SetActive (false);
	}
}
