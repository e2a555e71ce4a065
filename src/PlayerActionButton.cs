/*
 * A UI button that shows an icon for a player action and passes that action to the onClick
 * listener when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerActionButton : MonoBehaviour
{
    public Action<PlayerAction> onClick;
    public Sprite dribbleSprite;
    public Sprite passSprite;
    public Sprite kickSprite;
    public Sprite runSprite;
    public Sprite defendSprite;
    public Image image;
    public PlayerAction action;

    /// <summary>
    /// The icon is chosen by the action's type: a PassMark gets the pass icon, a PlayerPath gets
    /// the dribble icon when possession is true and the run icon otherwise, and a
    /// DefenceInstruction gets the defend icon. Any other type keeps the previous sprite but is
    /// still stored.
    /// </summary>
    public void Set(PlayerAction playerAction)
    {
        if (playerAction is PassMark)
        {
            image.sprite = passSprite;
        }
        if (playerAction is PlayerPath)
        {
            if (((PlayerPath)playerAction).possession)
            {
                image.sprite = dribbleSprite;
            }
            else
            {
                image.sprite = runSprite;
            }
        }
        if (playerAction is DefenceInstruction)
        {
            image.sprite = defendSprite;
        }
        action = playerAction;
    }

    /// <summary>
    /// Does nothing when no listener is attached; otherwise it hands over the action most recently
    /// given to Set.
    /// </summary>
    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(action);
        }
    }
}
