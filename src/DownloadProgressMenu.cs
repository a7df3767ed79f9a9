/*
 * Shows one row per download in a scroll list. The first time an item name is reported, a row is
 * built from the menu/dpmListItem prefab; after that, only the row's percentage text is rewritten.
 * Awake binds MenuManager to the scene's UImanager, instantiating one from its prefab if none is
 * found.
 */
using UnityEngine;

using taldavio.Battle;
using taldavio.Battle.Keys;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Characters;

public class DownloadProgressMenu : GameMenu 
{
	public UIScrollList gameList;
	
	GameObject gameScrollItem;
	
	/// <summary>
	/// Stays negative until a matching row is found, and keeps the last match between calls.
	/// </summary>
	private int holdIndex = -10;
	
	// Use this for initialization
	void Awake () 
	{
		// Variables that need to be preset
		GameObject UIMan = GameObject.Find("UImanager");
		if(UIMan == null)
		{
			UIMan = (GameObject)MonoBehaviour.Instantiate(Resources.Load("prefabs/Menus/UImanager"));
			UIMan.name = "UImanager";
			MenuManager.Instance.uim = UIMan.GetComponent<UIManager>();
			MenuManager.Instance.uim.warnOnNonUiHits = false;
			
		}
		else
		{
			MenuManager.Instance.uim = UIMan.GetComponent<UIManager>();
		}
	}
	
	public void UpdateMenu(string itemName, float itemProgress, bool isDone)
	{
		bool needNew = true;
		// Rows are matched by itemName plus the "(Clone)" suffix Unity gives instantiated copies.
		string buildName = itemName + "(Clone)";
		
		for(int i = 0; i < gameList.Count; i++)
		{
			if(buildName == gameList.GetItem(i).name)
			{
				needNew = false;
				holdIndex = i;
			}
		}
		
		if(needNew)
		{
			// Progress is a fraction scaled to percent and truncated, so 0.456 shows "45%". isDone
			// forces 100%.
			float percent = itemProgress * 100;
			string name = itemName;
			if(isDone) percent = 100;
			int percentInt = (int)(percent);
			
			gameScrollItem = (GameObject)MonoBehaviour.Instantiate(Resources.Load("menu/dpmListItem"));
			gameScrollItem.name = itemName;
			gameScrollItem.transform.parent = gameList.transform;
			
			gameScrollItem.GetComponentInChildren<SpriteText>().Text = name;
			gameScrollItem.GetComponentInChildren<dlmPiece>().percentage.Text = percentInt.ToString() + "%";
			
			gameList.CreateItem(gameScrollItem);
			MonoBehaviour.Destroy(gameScrollItem);
		}
		else if(holdIndex >= 0)
		{
			float percent = itemProgress * 100;
			if(isDone) percent = 100;
			int percentInt = (int)(percent);
			string name = itemName;
			string percentString = percentInt.ToString() + "%";
			gameList.GetItem(holdIndex).gameObject.GetComponent<dlmPiece>().percentage.Text = percentString;
			
		}
	}
}
