/*
 * Delivers telegrams between players. A telegram sent with no delay goes at once to the receiver's
 * HandleMessage; a delayed one waits in a queue sorted by dispatch time until
 * DispatchDelayedMessages finds it due. Receivers are found by id through the pitch.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageDispatcher
{
	public static readonly float SEND_MSG_IMMEDIATELY = 0.0f;

	private static MessageDispatcher instance;

	/// <summary>
	/// Delayed telegrams in dispatch-time order; near-duplicates (see Telegram.Equals) are kept once.
	/// </summary>
	private SortedSet<Telegram> priorityQ = new SortedSet<Telegram>();

	private MessageDispatcher() { }

	public static MessageDispatcher Instance()
	{
		if (instance == null)
		{
			instance = new MessageDispatcher();
		}
		return instance;
	}

	private void Discharge(PlayerBase receiver, Telegram telegram)
	{
		if (!receiver.HandleMessage(telegram))
		{
			if (SoccerPrm.instance != null && SoccerPrm.instance.logTelegrams)
			{
				Debug.Log("Message not handled: " + telegram);
			}
		}
	}

	private PlayerBase GetReceiver(int id)
	{
		if (PitchBuilder.instance == null || PitchBuilder.instance.pitch == null)
		{
			return null;
		}
		return PitchBuilder.instance.pitch.GetPlayerFromID(id);
	}

	public void DispatchMsg(float delay, int sender, int receiver, MessageTypes msg, object additionalInfo = null)
	{
		PlayerBase receiverPlayer = GetReceiver(receiver);
		if (receiverPlayer == null)
		{
			Debug.LogWarning("Warning! No Receiver with ID of " + receiver + " found");
			return;
		}

		Telegram telegram = new Telegram(0, sender, receiver, msg, additionalInfo);

		if (delay <= SEND_MSG_IMMEDIATELY)
		{
			if (SoccerPrm.instance != null && SoccerPrm.instance.logTelegrams)
			{
				Debug.Log("Instant telegram dispatched at time: " + Time.time + " " + telegram);
			}
			Discharge(receiverPlayer, telegram);
		}
		else
		{
			telegram.DispatchTime = Time.time + delay;
			priorityQ.Add(telegram);
		}
	}

	/// <summary>
	/// Sends every queued telegram whose time has come.
	/// </summary>
	public void DispatchDelayedMessages()
	{
		float currentTime = Time.time;
		while (priorityQ.Count > 0 && priorityQ.Min.DispatchTime < currentTime && priorityQ.Min.DispatchTime > 0)
		{
			Telegram telegram = priorityQ.Min;
			priorityQ.Remove(telegram);
			PlayerBase receiver = GetReceiver(telegram.Receiver);
			if (receiver != null)
			{
				Discharge(receiver, telegram);
			}
		}
	}
}
