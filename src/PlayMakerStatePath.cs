/*
 * A PlayMakerState whose Enter and Exit defer to the base and whose pointer handlers do nothing.
 */
using UnityEngine;

public class PlayMakerStatePath : PlayMakerState
{
    public PlayMakerStatePath(AttackPlayMaker playMaker) : base(playMaker)
    {

    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void OnDown(Vector3 v3)
    {

    }

    public override void OnDrag(Vector3 v3)
    {

    }

    public override void OnRelease(Vector3 v3)
    {

    }
}
