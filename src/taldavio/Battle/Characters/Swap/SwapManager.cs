/*
 * Swaps the places of two characters on the same team using two clicks, and keeps the first pick
 * in the static swapChar shared by all callers. The first click stores a local-player character.
 * The second click either exchanges the two characters' tiles, positions, rotations and tile
 * occupancy and then clears the pick, or restarts the pick if it lands on another team.
 */
using UnityEngine;
using taldavio.Battle.Tile;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using Battle;

namespace taldavio.Battle.Characters.Swap
{
    public static class SwapManager
    {
        public static CharController swapChar;

        public static void charClicked(CharController c)
        {
            // no char has been selected, we select this character
            if (swapChar == null)
            {
                setSwapChar(c);
            }
            else
            {
                swap(c);
            }
        }

        private static void setSwapChar(CharController c)
        {
            // Only a character whose team is controlled by the local player can become the pick;
            // clicking any other character clears the current pick through stopSwapping.
            if ((c.character as Character).team.controller.controlType == ControllerType.LocalPlayer)
            {
                if (swapChar != null)
                {
                    swapChar.character.disableProjector();
                }
                swapChar = c;
                Character cc = c.character as Character;
            }
            else
            {
                stopSwapping();
            }
        }

        private static void swap(CharController c)
        {
            // A click on another team's character becomes the new pick, or cancels swapping if
            // that team is not local. Clicking the picked character again swaps it with itself,
            // which changes nothing and just clears the pick.
            if ((c.character as Character).team.teamID != (swapChar.character as Character).team.teamID) {
                // another team, start a new selection with this character
                setSwapChar(c);
                return;
            }
            TileID cChar = (swapChar.character as Character).currentTile;

            (swapChar.character as Character).currentTile = (c.character as Character).currentTile;
            (c.character as Character).currentTile = cChar;

            Vector3 temp = (swapChar.character as Character).charWrapper.transform.position;
            Quaternion tempRot = swapChar.transform.rotation;
            (swapChar.character as Character).charWrapper.transform.position = (c.character as Character).charWrapper.transform.position;
            swapChar.transform.rotation = c.transform.rotation;

            (c.character as Character).charWrapper.transform.position = temp;
            c.transform.rotation = tempRot;

            c.updateY(false);
            swapChar.updateY(false);
            BattleTile bt;
            // Tile occupancy is written after currentTile has been exchanged, so each tile now
            // points at the character that moved onto it.
            BattleHelper.mapManager.getAllTiles().TryGetValue((swapChar.character as Character).currentTile, out bt);
            bt.charOnTile = swapChar.character as Character;
            BattleHelper.mapManager.getAllTiles().TryGetValue((c.character as Character).currentTile, out bt);
            bt.charOnTile = c.character as Character;

            stopSwapping();
        }

        public static void stopSwapping()
        {
            if (swapChar != null)
            {
                swapChar.character.disableProjector();
            }
            swapChar = null;
        }
    }
}
