/*
 * One ability of the player in the train menu: its name, its level as marks drawn with checkSprite,
 * and the price of the next upgrade. Its button raises onUpgrade; the train menu decides.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityElement : MonoBehaviour {

    public System.Action<AbilityElement> onUpgrade;

    public User user;
    public Sprite checkSprite;
    public PlayerData.Ability ability;

    public Text nameText;
    public Text levelText;
    public Text priceText;
    public Image[] levelMarks;
    public Button button;

    PlayerData _playerData;
    public PlayerData playerData {
        get { return _playerData; }
        set { _playerData = value; UpdateState(); }
    }

    public int price {
        get { return playerData.UpgradePrice(ability); }
    }

    void Awake() {
        button.onClick.AddListener(OnClick);
    }

    void UpdateState() {
        int level = playerData.GetAbility(ability);
        nameText.text = ability.ToString().CamelCase();
        levelText.text = "" + level;
        priceText.text = playerData.AbilityMaxed(ability) ? "MAX" : "" + price;
        for(int i = 0; i < levelMarks.Length; i++) {
            levelMarks[i].sprite = checkSprite;
            levelMarks[i].enabled = i < level;
        }
    }

    public void OnClick() {
        if(onUpgrade != null) {
            onUpgrade(this);
        }
    }
}
