/*
 * Contract for a battle unit as seen by managers and controllers. It covers identity and stats,
 * skills, statuses and cooldowns, turn state, the current tile, and the start and destination
 * coordinates, speed and start time that a movement step reads. It also exposes camera and
 * projector hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using taldavio.Battle.Tile;
using taldavio.Battle.Characters;

using taldavio.Skills;

namespace taldavio.Battle.Interfaces
{
	public interface ICharacter
	{
		bool isTargetable();

		Skill getSelectedSkill();
		
		int getID();

		//movement methods
		void playJog();
		void resetStartMoveTime();
		CharController getCharController();
		IEffect getCurrentEffect();
		bool isMoving();
		float getStartMoveTime();
		float getSpeed();
		GameObject getCharWrapperObj();
		Vector3 getStartCoords();
		Vector3 getDestCoords();
		void doneMove();
		//end movement methods

		void doTurn();

		void effectDone();
		void moveCamToChar();
		/// <summary>
		/// Returns an IEnumerator rather than a bool, so a caller can run it as a Unity coroutine
		/// and yield on it.
		/// </summary>
		System.Collections.IEnumerator isCameraAutoMoveDone();
		ITeam getTeam();
		void disableProjector();
		void showMovementAndAttackNotStartOfTurn();
		void attackModeSelected();
		void cancelWalk();
		void updateCurrentTile(TileID id);

		TileID getCurrentTile();
		void setJumpDone(bool done);
		void checkIdleBreak();
		bool isTurnDone();
		bool hasMoved();

		/// <summary>
		/// Returns a HashSet, so a given CharStatus appears at most once for a status number.
		/// </summary>
		HashSet<CharStatus> getPassive(int statusNum);

		Skill getAttackSkill();
		Skill getCritSkill();
		void startTurn();
		int getExternalDataID();

		List<Skill> getSkills();
		int getPower();
		string getName();
		string getClassName();
		int getLevel();
		void doStartOfTurnSkills();
		void reduceStatuses();
		void reduceCooldowns();
		CharAttributes getAttributes();
		int getClassID();
		bool isMultitile();
	}
}
