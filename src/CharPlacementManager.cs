/*
 * Runs the pre-battle placement phase, in which the player's characters move from a menu pool onto
 * the map's remaining starting tiles. init must run first: it fills menuChars, puts an icon on
 * each starting tile and places a separate marker on nextTile, the tile the next placement will
 * use. placeCharOnMap and removeChar move characters between menuChars and placedChars and keep
 * nextTile and its marker in step. tileClicked lets the player choose nextTile, and done ends the
 * phase once enough characters are placed.
 */
using UnityEngine;
using System.Collections;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using System.Linq;
using taldavio.Battle.Characters;
using System.Collections.Generic;
using taldavio.Battle.Helpers;

public class CharPlacementManager : MonoBehaviour
{
	public static CharPlacementManager instance;
	/// <summary>
	/// Characters still waiting to be placed, keyed by getID(). placeCharOnMap moves an entry from
	/// here to placedChars, and removeChar moves it back.
	/// </summary>
	public Dictionary<int, global::taldavio.Battle.Interfaces.ICharacter> menuChars;
	public Dictionary<int, global::taldavio.Battle.Interfaces.ICharacter> placedChars;
	
	private int numStartingTiles;
	/// <summary>
	/// The tile the next placement fills. It is null once no starting tile remains, which makes
	/// placeCharOnMap do nothing.
	/// </summary>
	private BattleTile nextTile;
	private List<GameObject> indicators;
	private UnitBar ub;
	private GameObject nextTileIndicator;
	
	//Start
	private void Start ()
	{
	}
	
	//Init
	public void init()
	{
		BattleHelper.stateMachine.setGameState(21);
		
		instance = this;
		placedChars = new Dictionary<int, ICharacter>();
		
		menuChars = new Dictionary<int, ICharacter>();
		ICollection<BattleTile> st = BattleHelper.mapManager.getRemainingStartingTiles(0);
		numStartingTiles = st.Count;
		nextTile = getNextTile();
		
		ub = null;
		
		//make the indicator
		nextTileIndicator = Instantiate(Resources.Load("Battle/Prefabs/Misc/movementIndicator")) as GameObject;
		
		//make the indicators
		indicators = new List<GameObject>();
		foreach(BattleTile b in st)
		{
			GameObject i = Instantiate(Resources.Load("Battle/Prefabs/Misc/moveIcon")) as GameObject;
			i.transform.position = TileTools.getTileCoords(b.id, true);
			TileTools.updateY(i);
			
			indicators.Add(i);
		}
		
		placeIndicator();
		
		//create the menu chars
		foreach(ICharacter c in BattleLoadData.importChars)
		{
			Character temp = c as Character;
			if(temp == null)
				continue;
			if(temp.team.controller.controlType != 0)
				continue;			
			if(menuChars.ContainsKey(c.getID()))
				continue;
			
			menuChars.Add(c.getID(), c);
			if(ub != null)
				ub.AddUnit(temp.id, temp.name, temp.getPower(), temp.avatarName, temp.attributes.HP, temp.attributes.MaxHP);
		}
	}
	
	//PlaceCharOnMap
	public void placeCharOnMap(int id)
	{
		if(!menuChars.ContainsKey(id))
			return;
		
		BattleTile nt = nextTile;
		if(nt == null)
			return;
		
		if(ub != null)
			ub.RemoveUnit(id);
		ICharacter charToMove;
		menuChars.TryGetValue(id, out charToMove);
		Character p = charToMove as Character;
		placedChars.Add(p.getID(), p);
		menuChars.Remove(id);
		
		CharSetup cs = new CharSetup(BattleHelper.charManager as CharacterManager);
		cs.setupTeam(p);
		cs.putCharOnSpecificTile(p, nt);
		p.instantiateGameObject();
		
		// Takes the first tile still reported as a remaining starting tile, or null if none
		// remain.
		nextTile = getNextTile();
		
		//play some noise
		BattleSFXManager.Instance.playClip(BattleHelper.gameManager.getAudioClip(global::SFX.placeChar));
		
		//screen shake
		iTween.ShakeRotation(CameraController.Instance.gameObject, new Vector3(1,1,1), 0.5f);
		
		//move the indicator
		placeIndicator();
	}
	
	//GetNextTile
	private BattleTile getNextTile()
	{
		ICollection<BattleTile> st = BattleHelper.mapManager.getRemainingStartingTiles(0);
		return st.FirstOrDefault();
	}
	
	//PlaceIndicator
	private void placeIndicator()
	{
		if(nextTileIndicator != null && nextTile != null)
		{
			nextTileIndicator.transform.position = TileTools.getTileCoords(nextTile.id, true);
			TileTools.updateY(nextTileIndicator);
		}
	}
	
	//RemoveChar
	public void removeChar(Character c)
	{
		if(c.team.controller.controlType != 0)
			return;
		
		if(!placedChars.ContainsKey(c.id))
			return;
		
		BattleTile bt;
		// Looks up the tile the character stands on. If no tile is found, both dictionaries stay
		// unchanged.
		BattleHelper.mapManager.getAllTiles().TryGetValue(c.currentTile, out bt);
		if(bt == null)
			return;
		
		placedChars.Remove(c.id);
		c.team.removeCharFromTeam(c);
		menuChars.Add(c.getID(), c);
		if(ub != null)
			ub.AddUnit(c.id, c.name, c.getPower(), c.avatarName, c.attributes.HP, c.attributes.MaxHP);
		
		ICollection<BattleTile> st = BattleHelper.mapManager.getRemainingStartingTiles(0);
		
		BattleHelper.mapManager.getAllTiles().TryGetValue(c.currentTile, out bt);		
		// Puts the freed tile back among the remaining starting tiles and makes it nextTile, so
		// the next placement refills the spot just emptied.
		st.Add(bt);
		bt.charOnTile = null;
		nextTile = bt;
		placeIndicator();
		
		Destroy(c.cc.gameObject);
	}
	
	//TileClicked
	public void tileClicked(TileID tid)
	{
		ICollection<BattleTile> st = BattleHelper.mapManager.getRemainingStartingTiles(0);
		// A tid that matches no remaining starting tile leaves nextTile and its marker as they
		// were.
		foreach(BattleTile b in st)
		{
			if(b.id == tid)
			{
				nextTile = b;
				placeIndicator();
			}
		}
	}
	
	//DonePressed
	public void donePressed()
	{
		done();
	}
	
	//Done
	public void done()
	{
		// With fewer placed characters than BattleLoadData.minNumChars, the call returns and the
		// phase stays open; for example, 2 placed against a minimum of 3.
		if(placedChars.Count < BattleLoadData.minNumChars)
			return;
		
		foreach(GameObject i in indicators)
		{
			Destroy(i.gameObject);
		}
		indicators = null;
		Destroy(nextTileIndicator.gameObject);
		nextTileIndicator = null;
		
		instance = null;
		MenuManager.Instance.CloseGroup(22);
		BattleHelper.gameManager.battleSetupCompleted();
	}
}
