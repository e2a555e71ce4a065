/*
 * Throttles logic: callers poll isReady each frame and go ahead only when it returns true. A true
 * result pushes the next allowed time one period ahead, with a jitter of up to 0.01 seconds.
 */
using UnityEngine;

//this class is to used to regulate the update flow to a specific time period

public class Regulator
{
	//the time period between updates
   float updatePeriod = 0;
  
    //the next time the regulator allows code to flow
   float nextUpdateTime = 0;
   public string id;

	//a Regulator instance is created passing in the desired update frequency
   public Regulator(float NumUpdatesPerSecondRqd, string id = null)
   {
   
		//the first update is spread randomly over the first second
		nextUpdateTime = Time.time + Random.Range(0f, 1f);
		this.id = id;

		// Example: 4 updates per second gives a period of 0.25 seconds. A rate of zero makes every
		// call ready.
		if (NumUpdatesPerSecondRqd > 0)
			updatePeriod = 1/NumUpdatesPerSecondRqd;

		else if (NumUpdatesPerSecondRqd.Equals(0))
			updatePeriod = 0;

		else if (NumUpdatesPerSecondRqd < 0)
			updatePeriod = -1; //never ready

   }

	//returns true if the current time exceeds nextUpdateTime
    public bool isReady(bool passive = false)
    {
		if(updatePeriod.Equals(0)) return true;
		if(updatePeriod < 0) return false;
		
		float now = Time.time;
		if (now >= nextUpdateTime)
        {
			// A passive check leaves the schedule untouched, so the next normal call still returns
			// true.
			if(passive) return true;
			nextUpdateTime = Time.time + updatePeriod + Random.Range(-UpdatePeriodVariator,UpdatePeriodVariator);
			return true;
		}

		return false;
	}

	private static float UpdatePeriodVariator = 0.01f;
}
