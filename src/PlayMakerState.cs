/*
 * Base for AttackPlayMaker input states: subclasses override the pointer hooks and Enter and Exit,
 * which do nothing here.
 */
using UnityEngine;

public class PlayMakerState
{
    public AttackPlayMaker playMaker;

    public PlayMakerState(AttackPlayMaker playMaker)
    {
        this.playMaker = playMaker;
    }

    public virtual void OnDown(Vector3 v3)
    {

    }

    public virtual void OnDrag(Vector3 v3)
    {

    }

    public virtual void OnRelease(Vector3 v3)
    {

    }

    public virtual void Enter()
    {

    }

    public virtual void Exit()
    {

    }

    
}
