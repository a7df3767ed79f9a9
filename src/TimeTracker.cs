/*
 * Counts play time in whole seconds on statHold.timeTicks, ticking once a second and adding back
 * seconds spent paused.
 */
using UnityEngine;

public class TimeTracker : MonoBehaviour {

	float timePaused = 0;

	public void StartTimer(){
		InvokeRepeating("TimerTick",1f,1f);
	}
	
	public void TimerTick(){
		statHold.timeTicks++;
	}

	void OnApplicationPause(bool paused){
		if(paused){
			timePaused = Time.realtimeSinceStartup;
		}else{
			float pauseTime = Time.realtimeSinceStartup - timePaused;
			statHold.timeTicks += (int)pauseTime;
		}
	}



}
