/*
 * Holds one quest's hex, rewards and record so that a click focuses the map on that hex, stores it
 * as the last clicked hex, plays the UI button sound and, if the hex is revealed, opens the
 * pre-battle menu for the quest. Setup must run before QuestClicked.
 */
using UnityEngine;

public class QuestListItem : MonoBehaviour
{
	public int hexID;
	public int rewardCoin;
	public int rewardGem;
	public int qID;

    QuestStruct questInfo;

	public void Setup(QuestStruct qs)
	{
        questInfo = qs;
		this.hexID = qs.hexID;
		this.qID = qs.id;
		this.rewardCoin = qs.rewardCoin;
		this.rewardGem = qs.rewardGem;
	}
	
	public void QuestClicked()
	{
		// An id with no matching hex makes the click do nothing; a hex whose revealed value is 0
		// gets focus and sound but no menu.
		if(HexWorldMainManager.Instance.GetHexByID(hexID) != null)
		{
            HexWorldMainManager.Instance.GetHexByID(hexID).AttemptSetFocusToThis();
            statHold.SetLastClickedHex(HexWorldMainManager.Instance.GetHexByID(hexID));
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_button));
			if(HexWorldMainManager.Instance.GetHexByID(hexID).revealed != 0)
			{
                //use the last hex clicked on, as we might be on the quest screen, not the hex screen
                HexworldMenuManager.Instance.OpenPreBattleSelectMenu(HexWorldMainManager.Instance.GetHexByID(hexID), questInfo ,true);
			}
		}
	}
}
