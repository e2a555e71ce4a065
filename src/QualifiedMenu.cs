/*
 * Screen announcing that the user's team reached a knockout phase; Show writes the phase name into
 * the message and poses the team before the base menu shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualifiedMenu : Menu {
   
    public User user;
    public Text messageText;
    public TeamPose teamPose;

    int HASH = Animator.StringToHash("Qualified");

    public override int GetHash() {
        return HASH;
    }

    public void SetText(string message) {
        messageText.text = message;
    }

    public override void Show() {
        SetText("You qualified for the " + user.competition.knockoutPhase.PhaseToString() + "!");
        teamPose.SetTeam(user.team);
        base.Show();
    }

    public override void Hide() {
        base.Hide();
        // Hide also removes this menu from MenuManager and deactivates the object.
        MenuManager.instance.Hide(this);
        gameObject.SetActive(false);
    }

    public void OnDone() {
        Hide();
        MenuManager.instance.Show(MenuManager.instance.mainMenu);
    }
}
