/*
 * Forwards battle notifications and permission checks to one CustomMapEventBase handler held in a
 * static field. Void methods pass events on and do nothing when no handler is set. Bool methods
 * let the handler veto an action, and return true when there is no handler, so play is
 * unrestricted. The handler is shared across all callers until setEventManager replaces it.
 */
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;

namespace Battle.CustomMapEvents
{
	public class CustomMapEventManager {
		
		/// <summary>
		/// The single active handler. It is null until setEventManager is called, and every method
		/// checks it before delegating.
		/// </summary>
		private static CustomMapEventBase currentMapEvents;
		
		/// <summary>
		/// Replaces the handler outright; passing null turns every check back to its permissive
		/// default.
		/// </summary>
		public static void setEventManager(CustomMapEventBase manager){
			currentMapEvents = manager;
		}
		
		public static void cutSceneDone(){
			if (currentMapEvents != null){
				currentMapEvents.cutSceneDone();
			}
		}
		
		public static void finishBattleSetup(){
			if (currentMapEvents != null){
				currentMapEvents.finishBattleSetup();
			}
		}
		
		public static void pinchEnd(){
			if (currentMapEvents != null){
				currentMapEvents.pinchEnd();
			}
		}
		
		public static bool charClicked(ICharacter ic){
			// With no handler, a click is always accepted. For example, a map with no registered
			// events lets every character be selected.
			if (currentMapEvents == null) return true;
			return currentMapEvents.charClicked(ic);
		}
		
		public static bool tileClicked(TileID tid){
			if (currentMapEvents == null) return true;
			return currentMapEvents.tileClicked(tid);
		}
		
		public static bool attackCancelled(){
			if (currentMapEvents == null) return true;
			return currentMapEvents.attackCancelled();
		}
		
		/// <summary>
		/// The handler decides whether the action between these two IDs may begin; a false return
		/// lets it block the action.
		/// </summary>
		public static bool actionStarted(int charID, int targetID){
			if (currentMapEvents == null) return true;
			return currentMapEvents.actionStarted(charID, targetID);
		}
		
		public static void rotateEnd(){
			if (currentMapEvents != null){
				currentMapEvents.rotateEnd();
			}
		}
		
		public static bool dragStart(){
			if (currentMapEvents == null) return true;
			return currentMapEvents.dragStart();
		}
		
		public static void dragEnd(){
			if (currentMapEvents != null){
				currentMapEvents.dragEnd();
			}
		}
		
		public static bool allowCameraRotation(){
			if (currentMapEvents == null) return true;
			return currentMapEvents.allowCameraRotation();
		}
		
		public static void charTurnDone(ICharacter ic){
			if (currentMapEvents != null){
				currentMapEvents.charTurnDone(ic);
			}
		}
		
		public static bool endTurnPressed(int charID){
			if (currentMapEvents == null) return true;
			return currentMapEvents.endTurnPressed(charID);
		}
		
		public static bool cancelMovePressed(int charID){
			if (currentMapEvents == null) return true;
			return currentMapEvents.cancelMovePressed(charID);
		}
		
		public static void movementDone(int charID){
			if (currentMapEvents != null){
				currentMapEvents.movementDone(charID);
			}
		}
		
		public static bool tryMoveDeselect(int charID){
			if (currentMapEvents == null) return true;
			return currentMapEvents.tryMoveDeselect(charID);
		}
		
		public static bool skillSelected(ICharacter ic, int skillID){
			if (currentMapEvents == null) return true;
			return currentMapEvents.skillSelected(ic, skillID);
		}
		
		public static bool attackSelected(int charID){
			if (currentMapEvents == null) return true;
			return currentMapEvents.attackSelected(charID);
		}
		
		public static void battleManagerStartDone(){
			if (currentMapEvents != null){
				currentMapEvents.battleManagerStartDone();
			}
		}
		
		public static void teamTurnStarting(int teamID){
			if (currentMapEvents != null){
				currentMapEvents.teamTurnStarting(teamID);
			}
		}
		
		public static bool isTileDragSelectionAllowed(){
			if (currentMapEvents == null) return true;
			return currentMapEvents.isTileDragSelectionAllowed();
		}
		
		/// <summary>
		/// Like the other bool checks, this returns true without a handler, so crits stay enabled.
		/// </summary>
		public static bool isCritAllowed(){
			if (currentMapEvents == null) return true;
			return currentMapEvents.isCritAllowed();
		}
		
		/// <summary>
		/// Answers from the handler's canMiss.
		/// </summary>
		public static bool canMiss(){
			if (currentMapEvents == null) return true;
			return currentMapEvents.canMiss();
		}
	}
}
