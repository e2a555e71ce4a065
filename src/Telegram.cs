/*
 * A timed message between entities identified by integer ids, with an optional payload. Two
 * telegrams are equal when sender, receiver and message match and their dispatch times differ by
 * less than SmallestDelay. CompareTo orders telegrams by DispatchTime. A sorted collection can
 * therefore deliver in time order while treating near-duplicates alike.
 */
using UnityEngine;
using System;

public class Telegram : IComparable
{
    public int Sender;
    public int Receiver;
    public MessageTypes Msg;

    public float DispatchTime;

    // Información extra
    public object ExtraInfo;

    /// <summary>
    /// Time window in seconds for equality, and the bucket size used when hashing DispatchTime.
    /// </summary>
    public static readonly float SmallestDelay = 0.25f; 

    public Telegram()
    {
        // -1 marks an unset time and unset ids.
        DispatchTime = -1f;
        Sender = -1;
        Receiver = -1;
        Msg = MessageTypes.Msg_None;
    }

    public Telegram(float time, int sender, int receiver, MessageTypes msg) :
        this(time, sender, receiver, msg, null)
    {
    }

    public Telegram(float time, int sender, int receiver, MessageTypes msg, object info)
    {
        DispatchTime = time;
        Sender = sender;
        Receiver = receiver;
        Msg = msg;
        ExtraInfo = info;
    }

    public override bool Equals(object o)
    {
        if (!(o is Telegram))
        {
            return false;
        }

        Telegram first = this;
        Telegram second = (Telegram)o;

        return Mathf.Abs(first.DispatchTime - second.DispatchTime) < SmallestDelay && first.Sender == second.Sender
            && first.Receiver == second.Receiver && (first.Msg == second.Msg || (first.Msg == MessageTypes.Msg_ReceiveBall && second.Msg == MessageTypes.Msg_None));
    }

    public override int GetHashCode()
    {
        // Un numero random primo
        const int multiplier = 53;
        int result = 7;
        result = multiplier * result + Sender;
        result = multiplier * result + Receiver;
        result = multiplier * result + (int)Msg;
        // Time is rounded down to a multiple of SmallestDelay; for example, 1.37 becomes 1.25, so
        // times in the same quarter-second bucket hash alike. The float is widened to double, and
        // its 64 bits are folded to 32 by XOR of the two halves.
        float time = DispatchTime - DispatchTime % SmallestDelay;
        long lTime = BitConverter.DoubleToInt64Bits(time);
        result = multiplier * result + (int)((uint)lTime ^ (uint)((ulong)lTime >> 32));
        const int multiplier_extra = 97;
        // The payload's hash is mixed in last with its own multiplier; a null payload adds 0.
        result = multiplier_extra * result + (ExtraInfo == null ? 0 : ExtraInfo.GetHashCode());
        return result;
    }

    public int CompareTo(object o2)
    {
        Telegram first = this;
        Telegram second = (Telegram)o2;

        // Inside the time window, order falls back to the order of the hashes, which is 0 only
        // when the hashes match.
        if(Mathf.Abs(first.DispatchTime - second.DispatchTime) < SmallestDelay)
        {
            return first.GetHashCode().CompareTo(second.GetHashCode());
        }

        // Otherwise the earlier dispatch sorts first; this branch never returns 0.
        return (first.DispatchTime < second.DispatchTime) ? -1 : 1;
    }

    public override string ToString()
    {
        return "time: " + DispatchTime + "  Sender: " + Sender + "   Receiver: " + Receiver + "   Msg: " + Msg;
    }
}
