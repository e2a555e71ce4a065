/*
 * Steers a field player while it follows an instruction sequence. OnEnter turns arrive on.
 * OnUpdate either chases a loose ball, when this player is nearest to it on the whole pitch, or
 * aims at the target of the current DefenceInstruction action. OnExit turns arrive, pursuit and
 * seek off.
 */
using UnityEngine;

public class DefenceInstructionState : GlobalFieldPlayerState
{
    public DefenceInstructionState()
    {
    }

    override public void OnEnter()
    {
        base.OnEnter();
        player.Steering().ArriveOn();
    }

    private void ChaseBall()
    {
        // A slow ball is sought at its current spot and a moving ball is pursued; in both cases
        // the target is set to where the ball is now.
        if (player.Ball().IsSlow())
        {
            player.Steering().PursuitOff();
            player.Steering().SeekOn();
        }
        else
        {
            player.Steering().PursuitOn();
            player.Steering().SeekOff();
        }
        player.Steering().SetTarget(player.Ball().position);
    }

    override public void OnUpdate()
    {
        // Returning before base.OnUpdate means a paused pitch also skips the shared animator
        // refresh and the tackle check.
        if (player.Pitch().Paused()) return;
        base.OnUpdate();
        if (!player.HasActionSequence())
            return;
        // Chasing an unowned ball takes priority over the instruction's target.
        if (player.IsClosestPlayerOnPitchToBall() && !player.Ball().InPossession())
        {
            ChaseBall();
            return;
        }
        // When the current action is of any other type, the steering target stays as it was.
        if (!(player.GetCurrentAction() is DefenceInstruction))
            return;
        DefenceInstruction instruction = (DefenceInstruction)player.GetCurrentAction();
        player.Steering().SetTarget(instruction.GetTarget());
    }

    override public void OnExit()
    {
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
        player.Steering().SeekOff();
    }

    override public bool OnMessage(PlayerBase e, Telegram telegram)
    {
        return base.OnMessage(e, telegram);
    }
}
