/*
 * Draws one DefenceInstruction as a sprite at its target and a line to its player, redrawing every
 * frame and on value changes. While the pitch is paused, the line runs from the player to the
 * target and the sprite shows; otherwise the sprite is hidden and the line runs from the segment's
 * first anchor to the player. Set subscribes to instruction and pitch events, and OnClear removes
 * them before destroying the object.
 */
using UnityEngine;

public class DefenceInstructionRenderer : MonoBehaviour
{
    DefenceInstruction defenceInstruction;
    public SpriteRenderer graphics;
    public LineRenderer line;

    /// <summary>
    /// Design mode is read from the pitch's pause state on each access.
    /// </summary>
    bool design
    {
        get
        {
            return defenceInstruction.player.Pitch().Paused();
        }
    }

    public void Set(DefenceInstruction defenceInstruction)
    {

        this.defenceInstruction = defenceInstruction;
        defenceInstruction.onValueChanged += OnValueChanged;
        defenceInstruction.onClear += OnClear;
        defenceInstruction.player.Pitch().onDesignDefence += OnDesignDefence;
        defenceInstruction.player.Pitch().onDesignDefenceDone += OnDesignDefenceDone;

        // Applies the visibility for the current pause state at once, without waiting for the next
        // pitch event.
        if (design)
        {
            OnDesignDefence(defenceInstruction.player.Team());
        }
        else
        {
            OnDesignDefenceDone();
        }

        Render();
    }

    void OnValueChanged(PlayerAction action)
    {
        Render();
    }

    void Render()
    {
        if (design)
        {
            transform.position = defenceInstruction.GetTarget();
            line.SetPosition(0, defenceInstruction.player.Pos());
            line.SetPosition(1, defenceInstruction.GetTarget());
        }
        else
        {
            transform.position = defenceInstruction.GetTarget();
            // GetTarget(0f) is the segment's first anchor, so the line shows where the placement
            // is measured from rather than the chosen point.
            line.SetPosition(0, defenceInstruction.GetTarget(0f));
            line.SetPosition(1, defenceInstruction.player.Pos());
        }
    }

    void OnDesignDefence(SoccerTeam team)
    {
        line.enabled = graphics.enabled = true;
    }

    /// <summary>
    /// Only the sprite is hidden; the line keeps its enabled state.
    /// </summary>
    void OnDesignDefenceDone()
    {
        graphics.enabled = false;
    }

    void OnClear(PlayerAction action)
    {
        defenceInstruction.onValueChanged -= OnValueChanged;
        defenceInstruction.onClear -= OnClear;
        defenceInstruction.player.Pitch().onDesignDefence -= OnDesignDefence;
        defenceInstruction.player.Pitch().onDesignDefenceDone -= OnDesignDefenceDone;
        Destroy(gameObject);
    }

    void Update()
    {
        Render();
    }
}
