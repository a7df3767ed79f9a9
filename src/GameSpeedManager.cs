/*
 * Cycles Time.timeScale through 1, 2, 4 and 8 on each toggleSpeed call, wrapping from 8 back to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSpeedManager : MonoBehaviour {
	
	public static float gameSpeed = 1;

	static LinkedList<float> speeds;
	static LinkedListNode<float> current;
	
	static void initSpeedList(){
		speeds = new LinkedList<float>();
		speeds.AddLast(1);
		speeds.AddLast(2);
		speeds.AddLast(4);
		speeds.AddLast(8);
	}
	
	public static void toggleSpeed(){
		if (speeds == null) initSpeedList();
		if (current == null) current = speeds.First;
		// The first call starts on 1 and advances immediately, so the first toggle gives 2.
		current = current.Next ?? current.List.First;
		
		Time.timeScale = current.Value;
	}
	
	
	
}
