/*
 * Field player state that puts the player between the ball and the home goal. Unless the player is
 * on cooldown or the goalkeeper holds the ball, each update sets an animator flag by comparing
 * goal distances with the team defender.
 */
using UnityEngine;

public class DefendGoal : GlobalFieldPlayerState
{
    /// <summary>
    /// The hash is computed once, so SetBool skips a string lookup each update.
    /// </summary>
    private static readonly int CLOSEST_TO_GOAL_THAN_DEFENDER = Animator.StringToHash("ClosestToGoalThanDefender");

    public override void OnEnter()
    {
        base.OnEnter();

        player.Steering().InterposeBallOn(100);
        player.Steering().SetTarget(player.Team().HomeGoal().Center());
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (player.cooldown > 0)
            return;

        if(!player.Pitch().GoalKeeperHasBall())
        {
            // The flag is true when this player is nearer the home goal than the defender, and
            // false when there is no defender. Example: distances of 8 and 12 set it true.
            if(player.Team().Defender() != null)
                animator.SetBool(CLOSEST_TO_GOAL_THAN_DEFENDER, player.DistToHomeGoal() < player.Team().Defender().DistToHomeGoal());
            else
                animator.SetBool(CLOSEST_TO_GOAL_THAN_DEFENDER, false);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        player.Steering().InterposeBallOff();
    }

    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch(telegram.Msg)
        {
            case MessageTypes.Msg_PassToMe:
                return false;
        }
        return base.OnMessage(e, telegram);
    }
}
