using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen to select your opponents for matchmaking
/// </summary>
public class MatchMaker : GameMenu
{
    public SpriteText txtNName;
    public SpriteText txtTrophies;
	
    public UIScrollList nmyUnitList;
	
    public UIButton buttFight;
	
    //MAPS
	
    public int oppID;

    public int chosenMapID;

    public int mapMaxUnits;
	
    public List<UnitStruct> nmyUnits = new List<UnitStruct>();

	public UITextField forceUserID;

    /// <summary>
    /// reset UI
    /// load random map
    /// </summary>
    public void Setup()
    {
        // Fight stays hidden until MatchFound receives at least one enemy unit.
        buttFight.gameObject.SetActive(false);
        chosenMapID = Database.multiplayerDB.GetRandomMapID();
    }
	
    public void SearchPressed()
    {
        int tmpVal = 0;

		// Non-numeric or empty input leaves tmpVal at 0, and 0 is still sent to
		// GetMatchMakingOpponent.
		int.TryParse(forceUserID.Text, out tmpVal);
		ServerManager.Instance.GetMatchMakingOpponent(tmpVal);
    }
    /// <summary>
    /// Fight this instance.
    /// </summary>
    public void FightPressed()
    {
        ServerManager.Instance.AttackPlayer(oppID);
    }
	
	//OPPONENT//
    /// <summary>
    /// Matchs the found.
    /// setup the UI of the found user
    /// </summary>
    /// <param name="oppID">Opp I.</param>
    /// <param name="nmys">Nmys.</param>
    /// <param name="opponent">Opponent.</param>
	public void MatchFound(int oppID, List<UnitStruct> nmys, UserInfo opponent)
	{
		this.oppID = oppID;
		txtNName.Text = opponent.displayName;
		txtTrophies.Text = opponent.trophies.ToString();
		
		// Stores the caller's list itself, not a copy.
		nmyUnits = nmys;
		
		if(nmyUnitList.Count > 0)
	    {
	        nmyUnitList.ClearList(true);
	    }
		
        foreach (UnitStruct n in nmys)
        {
            GameObject anItem = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/unitListItem"));
            anItem.GetComponentInChildren<UnitListItem>().Setup(n, true, null, false, false, false);
            // Enemy unit rows are display-only. Dragging is turned off and the click callback is
            // cleared.
            anItem.GetComponentInChildren<UIListItem>().isDraggable = false;
			((UIButton)anItem.GetComponentInChildren<UIListItem>()).scriptWithMethodToInvoke = null;
			((UIButton)anItem.GetComponentInChildren<UIListItem>()).methodToInvoke = string.Empty;
            nmyUnitList.AddItem(anItem);
        }
		
        if (nmys.Count > 0)
        {
            buttFight.gameObject.SetActive(true);
        }
	}
}
