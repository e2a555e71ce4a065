/*
 * Holds a defensive placement for one player as a blend factor along a segment between two anchors
 * chosen by mode: another player, the own goal centre, or the ball. GetTarget interpolates along
 * that segment, so f=0 gives the first anchor and f=1 the second.
 */
using UnityEngine;

public class DefenceInstruction : PlayerAction
{
    public PlayerBase player1;
    public PlayerBase player2;
    public Mode mode;
    public float f;

    /// <summary>
    /// Copies the mode and both anchor players from the mark, then stores the player and factor.
    /// </summary>
    public void Set(PlayerBase player, BetweenMark between, float f)
    {
        Set(player, between.mode, between.player1, between.player2, f);
    }

    public void Set(PlayerBase player, Mode mode, PlayerBase player1, PlayerBase player2, float f)
    {
        this.player1 = player1;
        this.player2 = player2;
        this.mode = mode;

        Set(player, f);
    }

    public void Set(PlayerBase player, float f)
    {
        this.player = player;
        this.f = f;
    }

    public Vector3 GetTarget()
    {
        return GetTarget(f);
    }

    /// <summary>
    /// Vector3.Lerp clamps f to 0..1; for example, f=0.25 in Goal mode lies a quarter of the way
    /// from player1 to the home goal centre. player2 is read only in PlayerToPlayer mode.
    /// </summary>
    public Vector3 GetTarget(float f)
    {
        switch (mode)
        {
            case Mode.Goal:
                return Vector3.Lerp(player1.Pos(), player.Team().HomeGoal().Center(), f);

            case Mode.PlayerToPlayer:
                return Vector3.Lerp(player1.Pos(), player2.Pos(), f);

            case Mode.BallToGoal:
                return Vector3.Lerp(player.Ball().position, player.Team().HomeGoal().Center(), f);

            default:
                return Vector3.zero;
        }
    }

    public enum Mode
    {
        PlayerToPlayer, Goal, BallToGoal
    }
}
