/*
 * Team picker that steps through the competition's teams and shows each one's name, stars and
 * posed lineup; choosing stores the team on the user, opens the main menu and raises
 * onTeamSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamSelect : Menu {

    public static System.Action<TeamSelect> onTeamSelected;
    
    public Competition competition;
    public User user;

    static readonly int hash = Animator.StringToHash("TeamSelect");
    public TeamData team;

    public Text teamName;
    public Text starsText;
    public HorizontalLayoutGroup layoutGroup;
    public TeamPose teamPose;

    int index;





    void UpdateState() {
        teamName.text = team.teamName;
        starsText.text = "" + team.stars;
        teamPose.SetTeam(team);
        teamName.rectTransform.position = Vector3.zero;

        // Forces the layout to recalculate now, so the changed texts take effect this frame.
        RebuildLayout();
    }

    public override int GetHash() {
        return hash;
    }

    public void ClickLeft() {
        // Wraps forward: with 4 teams, index 3 becomes 0.
        index = (index + 1) % competition.teams.Count;
        team = competition.teams[index];
        UpdateState();
    }


    public void ClickRight() {
        index--;
        // Wraps backward: with 4 teams, index 0 becomes -1 and then 3.
        if(index < 0) {
            index = competition.teams.Count-1;
        }
        team = competition.teams[index];
        UpdateState();
    }

    public void ClickChoose() {
        user.SetTeam(team);
        MenuManager.instance.Show(MenuManager.instance.mainMenu);

        if (onTeamSelected != null) {
            onTeamSelected(this);
        }
    }

    public override void Show() {
        base.Show();
        // If team is not in the list, IndexOf gives -1, and the next ClickLeft then lands on 0.
        index = competition.teams.IndexOf(team);
        gameObject.SetActive(true);
        UpdateState();
    }

    public override void Hide() {
        base.Hide();
        gameObject.SetActive(false);
    }

    void RebuildLayout() {
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.gameObject.GetComponent<RectTransform>());
    }
}
