/*
 * Refreshes the team icon, name and coin count from the user's team every frame, and keeps the old
 * values while no team is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopPanel : MonoBehaviour {
   
    public User user;
    public Text coinsText;
    public Image icon;
    public Text teamName;



    void Update() {
        if(user.team != null) {

            icon.sprite = user.team.icon;
            teamName.text = user.team.teamName;
            coinsText.text = "" + user.team.coins;
        }
    }
}
