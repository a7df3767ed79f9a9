/*
 * Builds a "tutorial_phase_completed" payload for the first five tutorial quests and passes it to
 * A.addEvent. SendCollectData picks its stage from BattleOverData.completedQuestID.
 * SendCutsceneData picks its stage from two UserPrefKeys flags, then from qID and fromMap. Both
 * fill the same keys and always set is_final to false; when no stage matches, nothing is sent.
 */
using System.Collections.Generic;

public class FTUE_tutSendHelper
{
	public FTUE_tutSendHelper()
	{
	}

	public static void SendCollectData(string desc, int step)
	{
		// ftueOrder stays 0 and stepLabel stays empty for any completedQuestID outside 1 to 5, so
		// the check below skips the send.
		int ftueOrder = 0;
		string stepLabel = string.Empty;
		if (BattleOverData.completedQuestID == 1)
		{
			stepLabel = "1";
			ftueOrder = 20;
		}
		else if (BattleOverData.completedQuestID == 2)
		{
			stepLabel = "2";
			ftueOrder = 40;
		}
		else if (BattleOverData.completedQuestID == 3)
		{
			stepLabel = "3";
			ftueOrder = 60;
		}
		else if (BattleOverData.completedQuestID == 4)
		{
			stepLabel = "4";
			ftueOrder = 85;
		}
		else if (BattleOverData.completedQuestID == 5)
		{
			stepLabel = "5";
			ftueOrder = 105;
		}
		if (!string.IsNullOrEmpty(stepLabel) && ftueOrder > 0)
		{
			Dictionary<string, object> strs = new Dictionary<string, object>();
			strs.Add("ftue_order", ftueOrder);
			strs.Add("tutorial_type", string.Concat("collect screen ", stepLabel));
			strs.Add("description", desc);
			strs.Add("step_number", step);
			strs.Add("is_final", false);
			A.addEvent("tutorial_phase_completed", strs);
		}
	}

	public static void SendCutsceneData(string desc, int step, bool fromMap, int qID)
	{
		int ftueOrder;
		string stepLabel = string.Empty;
		// The first unset battle flag wins. While tutorial_batt_002 is still 0, the result is
		// "cutscene 1" with order 25, whatever qID is.
		if (UserPrefKeys.GetInt("tutorial_batt_002", 0) == 0)
		{
			stepLabel = "1";
			ftueOrder = 25;
		}
		else if (UserPrefKeys.GetInt("tutorial_batt_003", 0) == 0)
		{
			stepLabel = "2";
			ftueOrder = 45;
		}
		else if (qID == 3 && !fromMap)
		{
			stepLabel = "3";
			ftueOrder = 65;
		}
		else if (qID == 4 && fromMap)
		{
			stepLabel = "4";
			ftueOrder = 75;
		}
		else if (qID == 4 && !fromMap)
		{
			stepLabel = "5";
			ftueOrder = 95;
		}
		else if (qID != 5 || !fromMap)
		{
			if (qID != 5 || fromMap)
			{
				ftueOrder = 0;
			}
			else
			{
				stepLabel = "7";
				ftueOrder = 115;
			}
		}
		else
		{
			stepLabel = "6";
			ftueOrder = 110;
		}
		if (ftueOrder > 0)
		{
			Dictionary<string, object> strs = new Dictionary<string, object>();
			strs.Add("ftue_order", ftueOrder);
			strs.Add("tutorial_type", string.Concat("cutscene ", stepLabel));
			strs.Add("description", desc);
			strs.Add("step_number", step);
			strs.Add("is_final", false);
			A.addEvent("tutorial_phase_completed", strs);
		}
	}
}
