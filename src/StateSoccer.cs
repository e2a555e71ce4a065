/*
 * Base of the players' animator states. Each state callback keeps the animator it runs on and
 * hands on to OnEnter, OnUpdate or OnExit, which the states override.
 */
using UnityEngine;

public class StateSoccer : StateMachineBehaviour
{
	protected Animator animator;

	public static SoccerPrm Prm { get { return SoccerPrm.instance; } }
	public static MessageDispatcher Dispatcher { get { return MessageDispatcher.Instance(); } }

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.animator = animator;
		OnEnter();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.animator = animator;
		OnUpdate();
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.animator = animator;
		OnExit();
	}

	public virtual void OnEnter() { }
	public virtual void OnUpdate() { }
	public virtual void OnExit() { }
}
