/*
 * Cycles through candidate pass receivers while a control is held. The first Press captures the
 * sender and orders teammates by DistSqToBall. Each later call moves to the next candidate once
 * switchTime has passed, wrapping to the start. Unpress ends the hold so the next Press rebuilds
 * the list. Clear makes receiver null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Elige que jugador le va a pasar la bola entre los que van cerca
/// </summary>
public class PassSelector
{
    public PlayerBase sender;
    public int receiverIndex;
    List<PlayerBase> ballProximity;
    
    public float startTime;

    public bool pressed;

    float timer;

    /// <summary>
    /// Tiempo que pasa entre pasada y pasada
    /// </summary>
    float switchTime = .5f;

    public PassSelector()
    {

    }

    void CollectProximity()
    {
        // Insertion sort: each player goes after everyone already listed with an equal or smaller
        // DistSqToBall, so ties keep team order. Example: distances 9, 4, 16 become 4, 9, 16.
        ballProximity = new List<PlayerBase>();

        // Toma a los jugadores
        foreach (PlayerBase player in sender.Team().Players())
        {
            // Si es él mismo, se salta y pasa a los demás
            if(sender.Team().ControllingPlayer() == player)
            {
                // Skips the team's controlling player, which is not necessarily sender.
                continue;
            }

            int index = 0;
            for (int i = 0; i < ballProximity.Count; i++)
            {
                if(ballProximity[i].DistSqToBall() > player.DistSqToBall())
                {
                    break;
                }

                index = i + 1;
            }

            ballProximity.Insert(index, player);
        }
    }

    public void Press(PlayerBase sender)
    {
        if (!pressed)
        {
            this.sender = sender;
            CollectProximity();
            // Selection starts at the teammate nearest the ball.
            receiverIndex = 0;
            timer = Time.time;
            pressed = true;
        }

        // Runs on every Press. On the first Press the timer has just been reset, so nothing
        // advances.
        DoUpdate();
    }

    public void DoUpdate()
    {
        if (Time.time - timer > switchTime)
        {
            receiverIndex++;
            // Wraps around; with three candidates the index goes 0, 1, 2, 0.
            receiverIndex %= ballProximity.Count;
            timer = Time.time;
        }
    }

    public void Unpress()
    {
        pressed = false;
    }

    public PlayerBase receiver
    {
        get
        {
            // Si no han seleccionado a nadie, ni hay lista, devuelve null
            if(receiverIndex == -1 || ballProximity == null || ballProximity.Count-1 < receiverIndex)
            {
                // Null after Clear, or when the index is past the end of the list.
                return null;
            }

            return ballProximity[receiverIndex];
        }
    }

    public void Clear()
    {
        receiverIndex = -1;
    }
}
