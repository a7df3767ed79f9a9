using UnityEngine;
using System.Collections.Generic;
using Database;

/// <summary>
/// The multiplayer menu's list of league rewards: one row per division that has a reward, with the
/// shields needed. Rewards the user already holds are shaded, and the first one still ahead of the
/// user's shields is marked as the next.
/// </summary>
public class LeagueRewardMenu : GameMenu
{
	public SpriteText txtShields;
	public UIScrollList rewardList;
	public UIButton closeButt;

	private Object rewardPrefab;

	public void Setup()
	{
		closeButt.scriptWithMethodToInvoke = this;
		closeButt.methodToInvoke = "CancelPressed";
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			rewardPrefab = Resources.Load("IPhone/LeagueRewListItem_IPhone");
		}
		else
		{
			rewardPrefab = Resources.Load("prefabs/ListItems/LeagueRewListItem");
		}

		if (txtShields != null)
		{
			txtShields.Text = statHold.userInfo.trophies.ToString();
		}

		rewardList.ClearList(true);
		bool nextFound = false;
		foreach (multiplayerDB.Divisions div in multiplayerDB.divisions)
		{
			if (div.Item_LimitedID == null)
			{
				continue;
			}
			multiplayerDB.LeagueRewardImport rew = div.Item_LimitedID;
			bool earned = statHold.UserHasKey(rew.keyID);
			bool isNext = false;
			if (!nextFound && !earned && div.minTrophies > statHold.userInfo.trophies)
			{
				isNext = true;
				nextFound = true;
			}

			GameObject go = (GameObject)Instantiate(rewardPrefab);
			LeagueRewListItem li = go.GetComponentInChildren<LeagueRewListItem>();
			if (li != null)
			{
				li.Setup(rew.itemID, div.name, div.minTrophies, earned, isNext);
			}
			EzListSaver.AddToList(rewardList, go);
		}
	}

	public void CancelPressed()
	{
		Destroy(gameObject);
	}
}
