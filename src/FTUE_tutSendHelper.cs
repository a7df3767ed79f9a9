using System.Collections.Generic;

public class FTUE_tutSendHelper
{
	public FTUE_tutSendHelper()
	{
	}

	/// <summary>
	/// Maps the completed quest (1 to 5) to an ftue_order and a collect-screen label; any other
	/// quest ID sends nothing.
	/// </summary>
	public static void SendCollectData(string desc, int step)
	{
		int num = 0;
		string str = string.Empty;
		if (BattleOverData.completedQuestID == 1)
		{
			str = "1";
			num = 20;
		}
		else if (BattleOverData.completedQuestID == 2)
		{
			str = "2";
			num = 40;
		}
		else if (BattleOverData.completedQuestID == 3)
		{
			str = "3";
			num = 60;
		}
		else if (BattleOverData.completedQuestID == 4)
		{
			str = "4";
			num = 85;
		}
		else if (BattleOverData.completedQuestID == 5)
		{
			str = "5";
			num = 105;
		}
		// Both checks hold together, since every branch that sets the label also sets a positive
		// order.
		if (!string.IsNullOrEmpty(str) && num > 0)
		{
			Dictionary<string, object> strs = new Dictionary<string, object>();
			strs.Add("ftue_order", num);
			strs.Add("tutorial_type", string.Concat("collect screen ", str));
			strs.Add("description", desc);
			strs.Add("step_number", step);
			strs.Add("is_final", false);
			A.addEvent("tutorial_phase_completed", strs);
		}
	}

	/// <summary>
	/// Branches are tried in order: the two tutorial battle prefs come first, so qID and fromMap
	/// only matter once both are nonzero.
	/// </summary>
	public static void SendCutsceneData(string desc, int step, bool fromMap, int qID)
	{
		int num;
		string str = string.Empty;
		if (UserPrefKeys.GetInt("tutorial_batt_002", 0) == 0)
		{
			str = "1";
			num = 25;
		}
		else if (UserPrefKeys.GetInt("tutorial_batt_003", 0) == 0)
		{
			str = "2";
			num = 45;
		}
		else if (qID == 3 && !fromMap)
		{
			str = "3";
			num = 65;
		}
		else if (qID == 4 && fromMap)
		{
			str = "4";
			num = 75;
		}
		else if (qID == 4 && !fromMap)
		{
			str = "5";
			num = 95;
		}
		else if (qID != 5 || !fromMap)
		{
			if (qID != 5 || fromMap)
			{
				num = 0;
			}
			else
			{
				str = "7";
				num = 115;
			}
		}
		else
		{
			str = "6";
			num = 110;
		}
		if (num > 0)
		{
			Dictionary<string, object> strs = new Dictionary<string, object>();
			strs.Add("ftue_order", num);
			strs.Add("tutorial_type", string.Concat("cutscene ", str));
			strs.Add("description", desc);
			strs.Add("step_number", step);
			strs.Add("is_final", false);
			A.addEvent("tutorial_phase_completed", strs);
		}
	}
}
