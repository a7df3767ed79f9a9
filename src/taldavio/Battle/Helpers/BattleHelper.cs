/*
 * Static registry of the current battle's managers and state machine, read by battle code through
 * these fields, plus download flags set by the loading scene. reset disables input and then nulls
 * the manager references; BattleReady, mapIDToLoad and the download flags are left as they are.
 */
using taldavio.Battle.Characters.LimitBreak;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Map;
using taldavio.Battle.StateMachine;
using UnityEngine;

namespace taldavio.Battle.Helpers
{
	public class BattleHelper : MonoBehaviour {
		#region HOLDERS
		public static IGameManager gameManager = null;//only really needed for debugging... can use a prefab for this later on.
		public static IMapManager mapManager;
		public static IInputHandler inputHandler;
		public static ICharacterManager charManager;
		public static taldavio.Battle.StateMachine.StateMachine stateMachine;
		public static AudioClip getGameManagerAudioClip(int index){
			// Requires gameManager to be set.
			return gameManager.getAudioClip(index);
		}
		public static int mapIDToLoad;
		#endregion
		
		//Utility
		public static void Log(object message){
			// Falls back to Unity's print when no game manager is registered.
			if (gameManager != null){
				gameManager.Log(message);
			} else {
				MonoBehaviour.print(message);
			}
		}
		
		public static LimitBreakManager limitBreakManager;
		public static bool BattleReady = false;
		public static IMovementManager movementManager;
		
		public static void reset(){
			if (inputHandler != null){
				// Input is disabled before its reference is dropped, while the handler can still
				// be reached.
				inputHandler.disable();
			}
			gameManager = null;
			mapManager = null;
			inputHandler = null;
			charManager = null;
			stateMachine = null;
			limitBreakManager = null;
			movementManager = null;
		}
		
		public static taldavio.Battle.Map.TileStatusManager getTSM(){
			
			// Requires mapManager to be a MapManager; otherwise the as cast gives null and reading
			// tsm throws.
			return (mapManager as MapManager).tsm;
		}
		
		public static bool downloadChars = false;
		public static bool downloadMap = false;
	}
}
