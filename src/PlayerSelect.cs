/*
 * Grid of player selectors that is filled from the user's team each time the menu is enabled;
 * picking one hands that player to the training menu and opens it.
 */
using UnityEngine;

public class PlayerSelect : Menu {
    
    public PlayerSelectorElement[] selectors;
    public User user;


    TeamData teamData
    {
        get { return user.team; }
    }

    void Awake() {
        foreach(PlayerSelectorElement element in selectors) {
            element.onClick += OnSelect;
        }
    }

    void Start() {
        UpdateState();
    }

    void OnEnable() {
        UpdateState();
    }

    void OnSelect(PlayerSelectorElement element) {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        // Assigned before Show because the training menu's playerData setter rebuilds that menu's
        // contents.
        MenuManager.instance.trainMenu.playerData = element.playerData;
        MenuManager.instance.Show(MenuManager.instance.trainMenu);
    }

    void UpdateState() {
        user.team.CreateMaterials(true);
        // The team's players list needs at least as many entries as there are selectors.
        for(int i = 0; i < selectors.Length; i++) {
            selectors[i].team = user.team;
            selectors[i].playerData = teamData.players[i];
        }
    }

    static readonly int hash = Animator.StringToHash("PlayerSelect");

    public override int GetHash() {
        return hash;
    }
}
