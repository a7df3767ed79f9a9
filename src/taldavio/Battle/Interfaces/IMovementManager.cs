/*
 * Contract for tile selection, movement range and targeting while a character moves. Drag
 * selection runs as a start test, repeated drag updates and an end at a location. Tile maps pair
 * each TileID with a TileColorPair for highlighting. Target queries take a Character array, and
 * getSkillRangeTiles derives skill range from a given movement tile map.
 */
using UnityEngine;
using System.Collections.Generic;

using taldavio.Battle.Tile;

using taldavio.Battle.Characters;

namespace taldavio.Battle.Interfaces
{
	public interface IMovementManager
	{
		bool isTileDragSelectionStarting(GameObject gameObjectClicked, Vector3 clickLocation);
		bool isTileSelectionInProgress();
		void tileSelectionDraging(Vector3 clickLocation, GameObject clickedObj);
		void tileSelectionDragEnd(Vector3 location);
		
		void setMovementTiles(Dictionary<TileID, TileColorPair> tiles);
		
		void highlightTargets(TileID charTile, Character[] chars);
		
		void highlightSkillTargets(Character c, TileID currentTile, float colorAmount, bool autoAction, int moveDistance, Character[] chars);
		
		void removeHighlightsFromAllTargets();
		
		bool isCharPossibleTarget (Character c);
		
		bool isCharAutoAttackTarget(Character c);
		
		TileID getAutoAttackMovementTile(Character c);
		
		void movementDone ();
		
		void disableMovement();
		
		Dictionary<TileID, TileColorPair> getSkillRangeTiles (Character c,  Dictionary<TileID, TileColorPair> movementTiles);

		Dictionary<TileID, TileColorPair> getTileAndAttackColorsDictionary();

		List<ICharacter> getAllPossibleTargets();

		bool anyTargetsAtAll();

	}
}
