using System.Collections.Generic;

/// <summary>
/// Builds the game's economy and battle analytics events and sends them through A.
/// </summary>
public static class AnalyticHelper
{
	/// <summary>
	/// One offer taken or refused: what was paid (hard = gold, soft = silver, units), what was got,
	/// where it was offered, and the resources handed out (kongPackResource.toDict entries). The
	/// currency paid is added to the player's spent totals, which travel as common data.
	/// </summary>
	public static void SendGameEconomyOffer(string offerType, string offerName, int hardCurrencySpent, int softCurrencySpent, string unitsSpent, int hardCurrencyGained, int softCurrencyGained, string unitsGained, bool isAccepted, string contextOfOffer, bool isGacha = false, Dictionary<string, object>[] resourcesGained = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("offer_type", offerType);
		data.Add("offer_name", offerName);
		data.Add("hard_currency_change", hardCurrencyGained - hardCurrencySpent);
		data.Add("soft_currency_change", softCurrencyGained - softCurrencySpent);
		data.Add("hard_currency_spent", hardCurrencySpent);
		data.Add("soft_currency_spent", softCurrencySpent);
		data.Add("units_spent", unitsSpent);
		data.Add("hard_currency_gained", hardCurrencyGained);
		data.Add("soft_currency_gained", softCurrencyGained);
		data.Add("units_gained", unitsGained);
		data.Add("is_accepted", isAccepted);
		data.Add("context_of_offer", contextOfOffer);
		data.Add("is_gacha", isGacha);
		data.Add("resources_gained", resourcesGained);

		if (isAccepted && hardCurrencySpent > 0)
		{
			PlayerData.SetInt("hard_currency_spent", PlayerData.GetInt("hard_currency_spent", 0) + hardCurrencySpent);
			A.addCommonData("hard_currency_spent", PlayerData.GetInt("hard_currency_spent", 0));
		}
		if (isAccepted && softCurrencySpent > 0)
		{
			PlayerData.SetInt("soft_currency_spent", PlayerData.GetInt("soft_currency_spent", 0) + softCurrencySpent);
			A.addCommonData("soft_currency_spent", PlayerData.GetInt("soft_currency_spent", 0));
		}

		A.addEvent("game_economy_offer", data);
	}

	/// <summary>
	/// The battle_end event of a battle played to its end (a flee sends its own, see CombatMenu).
	/// A negative mission or mastery number is sent as null.
	/// </summary>
	public static void SendBattleOver(string battleID, string mode, string defenderID, bool isWin, string mapName, int missionNumber, int masteryNumber, bool isRevenge, bool isPvp, double lengthMs, string endType,
		int attackerHardCurrencyChange, int attackerXpChange, float attackerLeaderboardRatingChange, int attackerSoftCurrencyReward, int attackerSoftCurrencyChange, string attackerOtherResourceChangeSetID,
		float defenderLeaderboardRatingChange, int defenderSoftCurrencyChange, string defenderOtherResourceChangeSetID, int numTurns,
		int attackerTeamOverall, int attackerNumHeroes, int attackerNumDeaths, int attackerStartHealth, int attackerEndHealth,
		int defenderTeamOverall, int defenderNumHeroes, int defenderNumDeaths, int defenderStartHealth, int defenderEndHealth)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("battle_id", battleID);
		data.Add("mode", mode);
		data.Add("is_pvp", isPvp);
		data.Add("defender_id", defenderID);
		data.Add("is_win", isWin);
		data.Add("map_name", mapName);
		data.Add("mission_number", missionNumber >= 0 ? (object)missionNumber : null);
		data.Add("mastery_number", masteryNumber >= 0 ? (object)masteryNumber : null);
		data.Add("is_revenge", isRevenge);
		data.Add("length_ms", lengthMs);
		data.Add("end_type", endType);
		data.Add("attacker_hard_currency_change", attackerHardCurrencyChange);
		data.Add("attacker_xp_change", attackerXpChange);
		data.Add("attacker_leaderboard_rating_change", attackerLeaderboardRatingChange);
		data.Add("attacker_soft_currency_reward", attackerSoftCurrencyReward);
		data.Add("attacker_soft_currency_change", attackerSoftCurrencyChange);
		data.Add("attacker_other_resource_change_set_id", attackerOtherResourceChangeSetID);
		data.Add("defender_leaderboard_rating_change", defenderLeaderboardRatingChange);
		data.Add("defender_soft_currency_change", defenderSoftCurrencyChange);
		data.Add("defender_other_resource_change_set_id", defenderOtherResourceChangeSetID);
		data.Add("num_turns", numTurns);
		data.Add("attacker_team_overall", attackerTeamOverall);
		data.Add("attacker_num_heroes", attackerNumHeroes);
		data.Add("attacker_num_deaths", attackerNumDeaths);
		data.Add("attacker_start_total_health", attackerStartHealth);
		data.Add("attacker_end_total_health", attackerEndHealth);
		data.Add("defender_team_overall", defenderTeamOverall);
		data.Add("defender_num_heroes", defenderNumHeroes);
		data.Add("defender_num_deaths", defenderNumDeaths);
		data.Add("defender_start_total_health", defenderStartHealth);
		data.Add("defender_end_total_health", defenderEndHealth);

		A.addEvent("battle_end", data);
	}

	/// <summary>
	/// Puts the size of the player's hero roster into the common data.
	/// </summary>
	public static void SendTotalUnitCommon()
	{
		int total = 0;
		if (statHold.userUnits != null)
		{
			total = statHold.userUnits.Count;
		}
		A.addCommonData("total_units", total);
	}
}
