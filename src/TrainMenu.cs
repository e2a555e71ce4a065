/*
 * Training screen for one player. Setting playerData binds every ability element to that player,
 * respawns the player's colored model and updates the labels. Upgrade requests from the elements
 * are checked against the team's coins and the ability cap; if both pass, the price is paid, the
 * ability is raised and the screen is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;


public class TrainMenu : Menu {
    public static System.Action<AbilityElement> onPlayerUpgrade;
    

    static readonly int hash = Animator.StringToHash("Train");

    public AbilityElement[] abilityElements;

    public Text nameText;
    public Text roleText;

    public Transform graphicsParent;

    public GameObject graphics;

    PlayerData _playerData;

    public User user;

    public Sprite[] toggleSprites;

    // Use this for initialization
    void Start () {
        int i = 0;
		foreach(AbilityElement element in abilityElements) {
            element.onUpgrade += OnUpgrade;
            element.user = user;
            // Sprites are reused in turn: with 2 sprites, elements 0 to 4 get sprites 0, 1, 0, 1,
            // 0.
            element.checkSprite = toggleSprites[i % toggleSprites.Length];
            i++;
        }
	}
	
	public PlayerData playerData {
        get { return _playerData; }
        set { _playerData = value; UpdateState(); }
    }
	

    void UpdateState() {
        for(int i = 0; i < abilityElements.Length; i++) {
            abilityElements[i].user = user;
            // Goalkeepers take abilities from keeperAbilities and all other players from
            // fieldPlayerAbilities; each list needs at least as many entries as there are ability
            // elements.
            abilityElements[i].ability = playerData.role == PlayerRole.GoalKeeper ? PlayerData.keeperAbilities[i] : PlayerData.fieldPlayerAbilities[i];
            abilityElements[i].playerData = playerData;
        }
        if(graphics != null) {
            Destroy(graphics);
        }
        graphics = Instantiate(playerData.graphicsPrefab, graphicsParent.position, Quaternion.identity, graphicsParent);

        graphics.transform.localPosition = Vector3.zero;
        graphics.transform.localRotation = Quaternion.identity;

        Transform[] ts = graphics.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts) {
            t.gameObject.layer = gameObject.layer;
        }

        PlayerColors playerColors = graphics.AddComponent<PlayerColors>();
        playerColors.SetColors(user.team);

        nameText.text = playerData.playerName;
        roleText.text = playerData.role.ToString().CamelCase();
    }

    public override int GetHash() {
        return hash;
    }

    void OnUpgrade(AbilityElement element) {
        if(user.team.coins < element.price) {
            return;
        }
        if(playerData.AbilityMaxed(element.ability)) {
            return;
        }
        // Listeners run before the coins are spent and the ability is raised, so they see the
        // values from before the upgrade.
        if(onPlayerUpgrade != null) {
            onPlayerUpgrade(element);
        }
        user.team.coins -= element.price;
        playerData.IncAbility(element.ability);
        // Rebuilt so the elements and the model reflect the raised ability.
        UpdateState();
        AudioManager.instance.Play(AudioManager.AudioEvent.Upgrade);
    }
}
