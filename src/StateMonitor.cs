using UnityEngine;
using taldavio.Battle.Helpers;

/// <summary>
/// Copies the state machine's game state each frame into a public field so it can be read, and
/// stays unchanged while no state machine exists.
/// </summary>
public class StateMonitor : MonoBehaviour {
	
	public int currentState;
	
	
	public StateMonitor()
	{
	}
	
	// Update is called once per frame
	void Update () {
		if (BattleHelper.stateMachine != null)
		{
			currentState = BattleHelper.stateMachine.getGameState();
		}
	}
}
