/*
 * Click-to-select for the team given by PitchBuilder.instance.color; each press on the field picks
 * that team's player closest to the click.
 */
using UnityEngine;

public class PlayerSelector : MonoBehaviour {

    public PlayerBase selectedPlayer;

    public FieldTriggers fieldTriggers;

    private void Start()
    {
        fieldTriggers.onDown += OnFieldClick;
    }

    public void OnFieldClick(Vector3 clickPos)
    {
        PlayerBase closestPlayer = PitchBuilder.instance.pitch.GetTeam(PitchBuilder.instance.color).GetClosestPlayerToPosition(clickPos);
        // Clicking the already selected player deselects it. A click within 60 units of the
        // nearest player selects that player, and anything farther clears the selection.
        if (selectedPlayer == closestPlayer)
        {
            Deselect();
            return;
        }
        if (Vector3.Distance(closestPlayer.Pos(), clickPos) < 60)
        {
            Select(closestPlayer);
            return;
        }
        Deselect();
    }

    public void Select(PlayerBase player)
    {
        // Deselects first so only one player stays selected at a time.
        Deselect();
        selectedPlayer = player;
        player.Select();
    }

    public void Deselect()
    {
        if (selectedPlayer != null)
        {
            selectedPlayer.Deselect();
            selectedPlayer = null;
        }
    }

    public void OnDestroy()
    {
        fieldTriggers.onDown -= OnFieldClick;
    }
}
