/*
 * Callbacks a battle menu invokes on the game. They cover turn flow, swapping and deploying,
 * attack and skill selection with confirm and cancel, and unit selection by id, plus game speed,
 * camera, flee and auto-battle controls. skillsSelected, limitBreakPressed and AutoBattlePressed
 * return a bool to the menu.
 */
using UnityEngine;

namespace taldavio.Battle.Interfaces
{
	public interface IGameMenuCaller
	{
		//turn helpers
		void turnStarting();
		void turnEnding();
		void swappingDone();
		void deploySelected();
		void attackSelected();
		bool skillsSelected(int skill);
		void confirmAttack();
		void endTurn();
		void endCharacterTurn();
		void endAllTurns();
		bool limitBreakPressed();
		bool AutoBattlePressed();
		void startAttack();
		void cancelAttack();
		void cancelMove();
		void useSkillUsed();
		void useSkillCanceled();
		void UnitSelectDown(int id);
		void StartBattle();
		void skipPressed();
		void gameSpeedPressed(float newVal);
		void cutSceneDone();
		void fleeBattlePressed();
		void resetCamera();
		void ActionCamPressed(bool b);
	}
}
