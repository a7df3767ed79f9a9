/*
 * Keeps two static lists of NotificationMessage and turns their entries into choice popups through
 * HexworldMenuManager.OpenChoicePopup. NotificationMessages_perm is searched by EventID and never
 * changed here. NotificationMessages works as a queue: an entry is removed once its popup opens.
 * Both properties start null, so they must be assigned before either spawn method runs.
 * UpdateListArrows separately shows or hides a scroll list's end arrows.
 */
using System.Collections.Generic;
using UnityEngine;

public class Global
{
	public static List<NotificationMessage> NotificationMessages_perm
	{
		get;
		set;
	}

	public static List<NotificationMessage> NotificationMessages
	{
		get;
		set;
	}

	public Global()
	{
	}

	public static UnityEngine.GameObject SpawnGlobalMessage(int eventID)
	{
		// All menus are closed before each attempt. If OpenChoicePopup returns null, the search
		// goes on to later entries with the same EventID.
		for (int i = 0; i < Global.NotificationMessages_perm.Count; i++)
		{
			if (Global.NotificationMessages_perm[i] != null && Global.NotificationMessages_perm[i].Json.EventID == eventID)
			{
				HexworldMenuManager.Instance.CloseAllMenus();
				UnityEngine.GameObject gameObject = HexworldMenuManager.Instance.OpenChoicePopup(Global.NotificationMessages_perm[i], 50f, 50f, 1);
				if (gameObject != null)
				{
					return gameObject;
				}
			}
		}
		return null;
	}

	public static UnityEngine.GameObject SpawnNextGlobalMessage(bool ignoreDisplayOnLogin = false)
	{
		for (int i = 0; i < Global.NotificationMessages.Count; i++)
		{
			// Only DisplayOnLogin entries qualify unless ignoreDisplayOnLogin is true. The first
			// one that opens is removed and returned, so repeated calls step through the queue.
			if (Global.NotificationMessages[i] != null && (Global.NotificationMessages[i].Json.DisplayOnLogin || ignoreDisplayOnLogin))
			{
				D.LogWarning(string.Concat("oepning global message: ", Global.NotificationMessages[i].Json), null);
				UnityEngine.GameObject gameObject = HexworldMenuManager.Instance.OpenChoicePopup(Global.NotificationMessages[i], 50f, 50f, 1);
				if (gameObject != null)
				{
					Global.NotificationMessages.RemoveAt(i);
					return gameObject;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses a small dead band. The start arrow hides only at a position of 0 and shows above 0.02;
	/// the end arrow hides at 1 and shows below 0.98. For example, at 0.01 the start arrow keeps
	/// whatever state it had. When nothing is out of view (UnviewableArea is 0), both arrows are
	/// hidden.
	/// </summary>
	public static void UpdateListArrows(UIScrollList list, PackedSprite start_arrow, PackedSprite end_arrow)
	{
		if (list != null)
		{
			if (list.UnviewableArea > 0f)
			{
				if (start_arrow != null)
				{
					if (list.ScrollPosition <= 0.02f)
					{
						if (list.ScrollPosition <= 0f && start_arrow.gameObject.activeInHierarchy)
						{
							start_arrow.gameObject.SetActive(false);
						}
					}
					else if (!start_arrow.gameObject.activeInHierarchy)
					{
						start_arrow.gameObject.SetActive(true);
					}
				}
				if (end_arrow != null)
				{
					if (list.ScrollPosition >= 1f)
					{
						if (end_arrow.gameObject.activeInHierarchy)
						{
							end_arrow.gameObject.SetActive(false);
						}
					}
					else if (list.ScrollPosition < 0.98f && !end_arrow.gameObject.activeInHierarchy)
					{
						end_arrow.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				if (start_arrow != null)
				{
					start_arrow.gameObject.SetActive(false);
				}
				if (end_arrow != null)
				{
					end_arrow.gameObject.SetActive(false);
				}
			}
		}
	}
}
