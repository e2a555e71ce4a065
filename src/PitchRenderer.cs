/*
 * Waits one frame for PitchBuilder to build its pitch, caches that pitch, then copies its GameOn()
 * state into the public gameOn flag every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PitchRenderer : MonoBehaviour
{
    SoccerPitch pitch;

    public bool gameOn;

    IEnumerator Start()
    {
        yield return true;
        
        pitch = GetComponent<PitchBuilder>().pitch;

    }

    private void Update()
    {
        if (pitch != null)
        {
            gameOn = pitch.GameOn();
        }
    }
}
