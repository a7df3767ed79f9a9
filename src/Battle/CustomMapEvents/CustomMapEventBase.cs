/*
 * Defines overridable battle hooks whose defaults leave normal play unchanged: every bool hook
 * returns true and every void hook is empty. A subclass therefore changes behaviour only for the
 * hooks it overrides.
 */
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;

namespace Battle.CustomMapEvents
{
	/// <summary>
	/// Has no fields and no state of its own, so an instance of the base class answers every query
	/// with true and ignores every notification.
	/// </summary>
	public class CustomMapEventBase
	{
        public virtual void cutSceneDone()
        {
        }

        public virtual bool dragStart()
        {
            return true;
        }

        public virtual void pinchEnd()
        {
        }

        public virtual bool charClicked(ICharacter ic)
        {
            return true;
        }

        public virtual bool tileClicked(TileID tid)
        {
            return true;
        }

        public virtual bool attackCancelled()
        {
            return true;
        }

        /// <summary>
        /// Hooks such as actionStarted, charClicked and endTurnPressed receive the character or ids
        /// being acted on, so an override can decide case by case. The base implementation ignores
        /// these arguments.
        /// </summary>
        public virtual bool actionStarted(int charID, int targetID)
        {
            return true;
        }

        public virtual void rotateEnd()
        {
        }

        public virtual void dragEnd()
        {
        }

        public virtual bool allowCameraRotation()
        {
            return true;
        }

        public virtual void charTurnDone(ICharacter ic)
        {
        }

        public virtual bool endTurnPressed(int charID)
        {
            return true;
        }

        public virtual bool cancelMovePressed(int charID)
        {
        	return true;
        }

        public virtual void movementDone(int charID)
        {
        }

        public virtual bool tryMoveDeselect(int charID)
        {
            return true;
        }

        public virtual bool skillSelected(ICharacter ic, int skillID)
        {
            return true;
        }

        public virtual bool attackSelected(int charID)
        {
            return true;
        }

        public virtual void battleManagerStartDone()
        {
        }

        public virtual void teamTurnStarting(int teamID)
        {
        }

        public virtual bool isTileDragSelectionAllowed()
        {
            return true;
        }

        public virtual bool isCritAllowed()
        {
            return true;
        }

        public virtual void finishBattleSetup()
        {
        }

        public virtual bool canMiss()
        { 
            return true;
        }
	}
}
