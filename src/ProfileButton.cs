/*
 * Profile card for a player. SetPlayer fills the portrait, name and role labels; Update keeps the
 * stamina slider in step with the player's stamina; and OnClick hands the shown properties to the
 * onClick listener.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ProfileButton : MonoBehaviour
{
    public Action<PlayerProperties> onClick;
    public Image image;
    public Text playerName;
    public Text role;
    public Text traits;
    public Text shortRole;
    public Slider staminaSlider;

    PlayerProperties properties;

    public void SetPlayer(PlayerProperties properties)
    {
        // A null player leaves the card showing whatever it had before.
        if (properties == null)
        {
            return;
        }
        this.properties = properties;
        image.sprite = properties.image;
        playerName.text = properties.playerName;

        // The role, shortRole and traits labels are optional, and each is filled only when it is
        // assigned.
        if (role != null)
        {
            // The full role is read from the live player object rather than properties.role, so
            // properties.player must be set whenever this label exists.
            role.text = properties.player.Role().ToString();
        }

        if (shortRole != null)
        {
            // Shows a one-letter role code in a colour: A green, M blue, D red, G yellow. Any
            // other role leaves the label unchanged.
            switch (properties.role)
            {
                case PlayerRole.Attacker:
                    shortRole.color = Color.green;
                    shortRole.text = "A";
                    break;

                case PlayerRole.Midfielder:
                    shortRole.color = Color.blue;
                    shortRole.text = "M";
                    break;

                case PlayerRole.Defender:
                    shortRole.color = Color.red;
                    shortRole.text = "D";
                    break;
                case PlayerRole.GoalKeeper:
                    shortRole.color = Color.yellow;
                    shortRole.text = "G";
                    break;
            }
        }

        if (traits != null)
        {
            traits.text = string.Empty;
        }
    }

    public void Update()
    {
        // The slider stays still until SetPlayer has received a non-null player.
        if (properties == null)
        {
            return;
        }
        staminaSlider.value = properties.stamina;
    }


    public void OnClick()
    {
        Debug.Log("Click");
        if (onClick != null)
        {
            // Passes the stored properties, which stay null if SetPlayer never accepted a player.
            onClick(properties);
        }
    }
}
