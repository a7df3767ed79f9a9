using System.Collections.Generic;
using UnityEngine;
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;
using taldavio.Skills;

/// <summary>
/// Loads what the coming battle shows before the battle is built: the prefabs the battle itself
/// places, and the effect prefabs of every imported fighter's skills, so the first use of each
/// finds it loaded.
/// </summary>
public class BattleAssetPreloader
{
	private static readonly string[] battlePrefabs = {
		"Battle/Prefabs/Misc/moveIcon",
		"Battle/Prefabs/Misc/movementIndicator",
		"Battle/Prefabs/Misc/TapEffect",
		"Battle/Prefabs/TileGridProjector",
		"Battle/Prefabs/Effects/EmptyEffect",
	};

	public void preloadAssets(int questID)
	{
		D.bLog("preloading battle assets for quest " + questID);
		foreach (string path in battlePrefabs)
		{
			load(path);
		}
		if (BattleLoadData.importChars == null)
		{
			return;
		}
		HashSet<string> effects = new HashSet<string>();
		foreach (ICharacter ic in BattleLoadData.importChars)
		{
			List<Skill> skills = ic.getSkills();
			if (skills != null)
			{
				foreach (Skill s in skills)
				{
					if (s != null && !string.IsNullOrEmpty(s.actionEffect))
					{
						effects.Add(s.actionEffect);
					}
				}
			}
			Character c = ic as Character;
			if (c != null && c.limitBreak != null && !string.IsNullOrEmpty(c.limitBreak.actionEffect))
			{
				effects.Add(c.limitBreak.actionEffect);
			}
		}
		foreach (string effect in effects)
		{
			load("Battle/Prefabs/Effects/" + effect);
		}
	}

	private static void load(string path)
	{
		Resources.Load(path);
	}
}
