/*
 * One clickable player card. Setting playerData fills the role and name labels and spawns a fresh
 * copy of the player's model under graphicsParent, colored with the team's colors. Clicks are
 * forwarded to onClick with this element.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectorElement : MonoBehaviour {
    
    public System.Action<PlayerSelectorElement> onClick;
    public Text roleText;
    public Text nameText;
    public Transform graphicsParent;
    public GameObject graphics;
    public Button button;
    /// <summary>
    /// Must be set before playerData, because the setter reads it to color the model.
    /// </summary>
    public TeamData team;

    PlayerColors playerColors;

    PlayerData _playerData;
    public PlayerData playerData {
        get { return _playerData; }
        set { 
            _playerData = value;
            if(value == null) {
                Debug.LogError("Null Value");
            }
            roleText.text = value.role.ToString().CamelCase();
            nameText.text = value.playerName;
            if(graphics != null) {
                Destroy(graphics);
            }
            // The previous model is destroyed first, so only one copy sits under the parent.
            graphics = Instantiate(playerData.graphicsPrefab, graphicsParent.position, Quaternion.identity, graphicsParent);

            graphics.transform.localPosition = Vector3.zero;
            graphics.transform.localRotation = Quaternion.identity;

            // Every child is moved onto this card's layer, so the whole model shares that layer.
            Transform[] ts = graphics.GetComponentsInChildren<Transform>();
            foreach (Transform t in ts) {
                t.gameObject.layer = gameObject.layer;
            }
            if(playerColors != null) {
                Destroy(playerColors);
            }

            playerColors = graphics.AddComponent<PlayerColors>();
            playerColors.SetColors(team);
        }
    }

    void Awake() {
        button.onClick.AddListener(OnClick);
    }


    void OnClick() {
        if(onClick != null) {
            onClick(this);
        }
    }
}
