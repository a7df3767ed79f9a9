using taldavio.Battle.Characters;
using taldavio.Battle.Tile;
using UnityEngine;
using taldavio.Battle;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Keys;
using Battle.CustomMapEvents;

namespace taldavio.Battle.Tutorial
{
	/// <summary>
	/// Gates the first tutorial battle with keys. In charClicked and tileClicked the checks go from
	/// later stages to earlier ones, so reordering them changes which guard catches a click.
	/// </summary>
	public class TutorialManager : CustomMapEventBase
	{
		public TutorialManager() 
		{
		}

		public override bool charClicked(ICharacter ic)
		{
			int charID = ic.getID();

			//don't let the user do anything during hold the line
			if (KeyManager.Instance.hasKey(KeyManager.key_holdLine) && !KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
				return false;

			//don't let them move cat until it is their turn during holdTheLine
			if (KeyManager.Instance.hasKey(KeyManager.key_showPowerPotionSelected) && !KeyManager.Instance.hasKey(KeyManager.key_holdLine) && (charID != 10))
				return false;

			//give them back controll when cat turn starts
			if (KeyManager.Instance.hasKey(KeyManager.key_showPowerPotionSelected) && !KeyManager.Instance.hasKey(KeyManager.key_holdLine) && (charID == 10))
			{
				// The hold-the-line guard above has already passed for this click, so the click
				// that grants key_holdLine still falls through to the checks below.
				KeyManager.Instance.giveKey(KeyManager.key_holdLine);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(10, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//don't let the user do anything until they have selected the skill
			if (KeyManager.Instance.hasKey(KeyManager.key_charClicked) && !KeyManager.Instance.hasKey(KeyManager.key_showPowerPotionSelected))
				return false;

			//don't let them click the wrong char
			if (KeyManager.Instance.hasKey(KeyManager.key_justEndedTurn) && !KeyManager.Instance.hasKey(KeyManager.key_charClicked) && charID != 3)
				return false;

			//show pop up menu that tells the player to move the wizard
			if (KeyManager.Instance.hasKey(KeyManager.key_justEndedTurn) && !KeyManager.Instance.hasKey(KeyManager.key_charClicked) && charID == 3)
			{
				// Tile (6, -8) is the same tile that tileClicked requires for the wizard move.
				Vector3 coords = TileTools.getTileCoords(new TileID(6, -8), true);
				KeyManager.Instance.giveKey(KeyManager.key_charClicked);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(7, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);

				//point to where to move
				MenuManager.Instance.CreateImagePopup(null, Vector3.zero, new Vector3(coords.x, 1, coords.z), 0.01f, 0, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//don't let them click again until they have ended the cat's turn
			if (KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected) && !KeyManager.Instance.hasKey(KeyManager.key_justEndedTurn))
				return false;

			//don't let them click the wrong char
			if (KeyManager.Instance.hasKey(KeyManager.key_P5ClosedMouseDown) && !KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected) && charID != 4)
				return false;

			//show pop up menu that tells the player to move the cat
			if (KeyManager.Instance.hasKey(KeyManager.key_P5ClosedMouseDown) && !KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected) && charID == 4)
			{
				KeyManager.Instance.giveKey(KeyManager.key_pauseOnGuyMoveSelected);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(12, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//don't let the user do anything until they have closed the P5 popup
			if (KeyManager.Instance.hasKey(KeyManager.key_unlockGuy) && !KeyManager.Instance.hasKey(KeyManager.key_P5ClosedMouseDown))
				return false;

			//don't let the player do anything before the tutorial asks them to
			if (!KeyManager.Instance.hasKey(KeyManager.key_rotateVertical))
				return false;

			//message them to click the dog first
			if (!KeyManager.Instance.hasKey(KeyManager.key_healSelected) && charID != 6)
				return false;

			//don't let them click the wrong char
			if (KeyManager.Instance.hasKey(KeyManager.key_healSelected) && !KeyManager.Instance.hasKey(KeyManager.key_unlockGuy) && charID != 5)
				return false;

			//show the P5 text
			if (KeyManager.Instance.hasKey(KeyManager.key_healSelected) && !KeyManager.Instance.hasKey(KeyManager.key_unlockGuy) && charID == 5)
			{
				KeyManager.Instance.giveKey(KeyManager.key_unlockGuy);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(5, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//message them to click the dog and then to move
			if (charID == 6 && !KeyManager.Instance.hasKey(KeyManager.key_showedSkillTutPPotion))
			{
				//show the tut 3 text
				KeyManager.Instance.giveKey(KeyManager.key_showedSkillTutPPotion);
				// Tile (4, -1) is the same tile that tileClicked requires for the dog move.
				Vector3 coords = TileTools.getTileCoords(new TileID(4, -1), true);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(3, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				
				//point to where to click
				MenuManager.Instance.CreateImagePopup(null, Vector3.zero, new Vector3(coords.x, 1, coords.z), 0.01f, 0, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}
			//don't let them click again until the dog has been moved
			else if (KeyManager.Instance.hasKey(KeyManager.key_showedSkillTutPPotion) && !KeyManager.Instance.hasKey(KeyManager.key_healSelected))
			{
				return false;
			}

			return true;
		}

		public override bool tileClicked(TileID tid)
		{
			//don't let them click tiles until the sequence has ended
			if (KeyManager.Instance.hasKey(KeyManager.key_justMoved) && !KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
				return false;

			//don't let them click a wrong tile when it asks them to move the dog
			if (KeyManager.Instance.hasKey(KeyManager.key_showedSkillTutPPotion) && !KeyManager.Instance.hasKey(KeyManager.key_healSelected) && tid != new TileID(4, -1))
				return false;

			//close the popup when they move the dog to the right tile
			if (KeyManager.Instance.hasKey(KeyManager.key_showedSkillTutPPotion) && !KeyManager.Instance.hasKey(KeyManager.key_healSelected) && tid == new TileID(4, -1))
			{
				KeyManager.Instance.giveKey(KeyManager.key_healSelected);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}
			else if (KeyManager.Instance.hasKey(KeyManager.key_healSelected) && !KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected))
			{
				return false;
			}

			//don't let them click a wrong tile when it asks them to move the wizard
			if (KeyManager.Instance.hasKey(KeyManager.key_charClicked) && !KeyManager.Instance.hasKey(KeyManager.key_justMoved) && tid != new TileID(6, -8))
				return false;

			//close the popup when they move the wizard to the right tile
			if (KeyManager.Instance.hasKey(KeyManager.key_charClicked) && !KeyManager.Instance.hasKey(KeyManager.key_justMoved) && tid == new TileID(6, -8))
			{
				KeyManager.Instance.giveKey(KeyManager.key_justMoved);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//don't let them cancel their move
			if (KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu) && !KeyManager.Instance.hasKey(KeyManager.key_justEndedTurn))
				return false;

			//close the popup when the cat is moved
			if (KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected) && !KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu))
			{
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			return true;
		}

		public override bool attackCancelled()
		{
			//don't let them cancle the attack until the tutorial is done
			if (!KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
				return false;

			return true;
		}

		public override bool actionStarted(int charID, int targetID)
		{
			//close the popup
			MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			// Closes the tutorial text on every action and never blocks one.
			return true;
		}

		public override void rotateEnd()
		{
			//stop them from doing it again
			if (KeyManager.Instance.hasKey(KeyManager.key_showedSkill) && KeyManager.Instance.hasKey(KeyManager.key_rotateVertical))
				return;

			KeyManager.Instance.giveKey(KeyManager.key_rotateVertical);
			
			Vector3 coordsF = TileTools.getTileCoords(new TileID(9, -1), true);
			CameraController.Instance.moveCamToCoords(coordsF, iTween.EaseType.easeInOutQuad);

			MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			MenuManager.Instance.OpenTutorialMenu(2, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			// These popup positions are fixed world coordinates, not derived from TileTools.
			MenuManager.Instance.CreateImagePopup(null, Vector3.zero, new Vector3(17, 2.75f, -1), 0.01f, 0, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
		}

		public override void dragEnd()
		{
			//don't show it multiple times
			if (KeyManager.Instance.hasKey(KeyManager.key_showedSkill))
				return;
		
			//show a popup about how to select chars
			MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			MenuManager.Instance.OpenTutorialMenu(1, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			
			KeyManager.Instance.giveKey(KeyManager.key_showedSkill);
		}

		public override bool allowCameraRotation()
		{
			// Camera rotation stays locked until dragEnd has shown popup 1.
			if (KeyManager.Instance.hasKey(KeyManager.key_showedSkill))
				return true;

			return false;
		}

		public override bool endTurnPressed(int charID)
		{
			//don't let them end their turn with the dog until the P5 popup is closed
			if (charID == 6 && !KeyManager.Instance.hasKey(KeyManager.key_P5ClosedMouseDown))
				return false;

			//don't let them end their turn with the cat until it has moved
			if (charID == 4 && !KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu))
				return false;

			//don't let them end their turn with the wizard till the power potion is used
			if (charID == 3 && !KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
				return false;

			//show the sequence end text if it is the cat's turn
			if (charID == 4 && !KeyManager.Instance.hasKey(KeyManager.key_justEndedTurn) && KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu))
			{
				// The key is given first, so only the first qualifying end turn moves the camera
				// and opens popup 6.
				KeyManager.Instance.giveKey(KeyManager.key_justEndedTurn);

				Vector3 coordsG = TileTools.getTileCoords(new TileID(8, -7), true);
				CameraController.Instance.moveCamToCoords(coordsG, iTween.EaseType.easeInOutQuad);

				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(6, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.CreateImagePopup(null, Vector3.zero, new Vector3(17, 2.75f, -13), 0.01f, 0, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);

			}
			
			return true;
		}

		public override bool cancelMovePressed(int charID)
		{
			//don't let the player cancel the cat's move
			if (charID == 4 && KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu) && !KeyManager.Instance.hasKey(KeyManager.key_justEndedTurn) )
			{
				return false;
			}

			//don't let them cancel until the tutorial is done
			if (!KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
				return false;

			return true;
		}

		public override void movementDone(int charID)
		{
			//show the next text after the cat moves
			if (charID == 4 && !KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu) && KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected))
			{
				KeyManager.Instance.giveKey(KeyManager.key_showedHealMenu);
				MenuManager.Instance.OpenTutorialMenu(13, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//show the next text after the wizard moves
			if (charID == 3 && !KeyManager.Instance.hasKey(KeyManager.key_showWarriorHealthPotionText) && KeyManager.Instance.hasKey(KeyManager.key_justMoved))
			{
				KeyManager.Instance.giveKey(KeyManager.key_showWarriorHealthPotionText);

				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(8, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}

			//show the popup after the dog moves
			if (charID == 6 && !KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
			{
				// No key is given here, so popup 4 reopens after every dog move until
				// key_showedPowerPotionText. This is the only branch that does not close the group
				// first.
				MenuManager.Instance.OpenTutorialMenu(4, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.CreateImagePopup(null, Vector3.zero, new Vector3(6.75f, 2.75f, -0.75f), 0.01f, 0, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}
		}

		public override bool tryMoveDeselect(int charID)
		{
			//stop the cat from deselecting
			if (charID == 4 && KeyManager.Instance.hasKey(KeyManager.key_pauseOnGuyMoveSelected) && !KeyManager.Instance.hasKey(KeyManager.key_showedHealMenu))
			{
				return false;
			}

			return true;
		}

		public override bool skillSelected(ICharacter ic, int skillID)
		{
			int charID = ic.getID();

			//hold off until the wizard has moved
			if (!KeyManager.Instance.hasKey(KeyManager.key_showWarriorHealthPotionText))
				return false;

			//don't let them use any abilities till the tutorial is done
			if (KeyManager.Instance.hasKey(KeyManager.key_showPowerPotionSelected) && !KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
			{
				return false;
			}

			//Show them about need to use the power potion
			if (KeyManager.Instance.hasKey(KeyManager.key_showWarriorHealthPotionText) && !KeyManager.Instance.hasKey(KeyManager.key_showPowerPotionSelected))
			{
				KeyManager.Instance.giveKey(KeyManager.key_showPowerPotionSelected);
				MenuManager.Instance.CloseGroup(GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.OpenTutorialMenu(9, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
				MenuManager.Instance.CreateImagePopup(null, Vector3.zero, new Vector3(4.75f, 2.75f, -14.75f), 0.01f, 0, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
			}
			
			return true;
		}

		public override bool attackSelected(int charID)
		{
			//don't let them attack until the tutorial is done
			if (!KeyManager.Instance.hasKey(KeyManager.key_showedPowerPotionText))
				return false;
			
			return true;
		}

		public override void battleManagerStartDone()
		{
			//show start battle text
			MenuManager.Instance.OpenTutorialMenu(0, 100, 100, GAME_MENUS.UI_GROUP_GAME_TUTORIAL_TEXT);
		}
	}
}
