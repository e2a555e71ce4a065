/*
 * Screen shown when the user's team fails to qualify; its restart button resets the competition,
 * closes this menu and returns to the title screen.
 */
using UnityEngine;

public class NotQualifiedMenu : Menu {
   
    public User user;

    int HASH = Animator.StringToHash("NotQualified");

    public override int GetHash() {
        return HASH;
    }

    public override void Show() {
        base.Show();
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
