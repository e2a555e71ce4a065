/*
 * Final screen for a top-three finish. Show picks the message and the cup sprite from the team's
 * knockout rank, and restart resets the competition and returns to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class YouWonMenu : Menu {
    public User user;
    public Text text;
    public Sprite[] cups;
    public SpriteRenderer cupRenderer;

    int HASH = Animator.StringToHash("YouWon");

    public override int GetHash() {
        return HASH;
    }

    public override void Show() {
        base.Show();

        Competition.Rank rank = user.competition.knockoutPhase.GetRank(user.team);
        if(rank == Competition.Rank.First) {
            text.text = "You Won the World Cup!";
        } else if(rank == Competition.Rank.Second) {
            text.text = "You Won 2nd Place!";
        } else if(rank == Competition.Rank.Third) {
            text.text = "You Won 3rd Place!";
        } else {
            throw new System.Exception("Screen should not show if not 1,2,3 places");
        }
        // The cup index is the rank's integer value minus one, so cups must be ordered to match
        // those values; any other rank throws above and never reaches this line.
        cupRenderer.sprite = cups[(int)rank - 1];
    }

    public override void Hide() {
        base.Hide();
        MenuManager.instance.Hide(this);
        gameObject.SetActive(false);
    }

    public void OnRestart() {
        user.competition.Restart();
        Hide();
        MenuManager.instance.Show(MenuManager.instance.titleScreen);
    }
}
