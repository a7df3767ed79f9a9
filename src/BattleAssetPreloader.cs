using System.Collections.Generic;
using UnityEngine;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Skills;

/// <summary>
/// Loads what the coming battle shows before the battle is built, each as the part the battle uses
/// of it: the map as its GameMap, every fighter's model (summons too) as its CharController, the
/// grid a fighter projects its reach with as its Projector, and the effects of the fighters'
/// skills. Assets the battle downloads as bundles are left to the download.
/// </summary>
public class BattleAssetPreloader
{
	public void preloadAssets(int questID)
	{
		D.bLog("preloading battle assets, quest " + questID + ", map " + BattleLoadData.mapID);
		Database.Map map = Database.MapDB.getData(BattleLoadData.mapID);
		Database.Unit_ExternalData mapData = map == null ? null : Database.Unit_ExternalDataDB.getData(map.externalDataID);
		if (mapData != null && !BattleHelper.downloadMap)
		{
			string folder = CharQuality.quality == 1 ? string.Empty : "v2/";
			Resources.Load("Battle/Prefabs/Maps/" + folder + mapData.resourceName, typeof(GameMap));
		}
		Resources.Load("Battle/Prefabs/TileGridProjector", typeof(Projector));

		HashSet<string> effects = new HashSet<string>();
		effects.Add("EmptyEffect");
		preloadChars(BattleLoadData.importChars, effects);
		preloadChars(BattleLoadData.importSpawns, effects);
		foreach (string effect in effects)
		{
			Resources.Load("Battle/Prefabs/Effects/" + effect);
		}
	}

	private static void preloadChars(ICollection<ICharacter> chars, HashSet<string> effects)
	{
		if (chars == null)
		{
			return;
		}
		foreach (ICharacter ic in chars)
		{
			Database.Unit_ExternalData data = Database.Unit_ExternalDataDB.getData(ic.getExternalDataID());
			if (data != null && (!BattleHelper.downloadChars || DownloadAssetsManager.isResourceLocal(data.resourceName) != null))
			{
				string folder = CharQuality.quality == CharQuality.FULL_QUALITY ? "V2/" : string.Empty;
				Resources.Load("Battle/Prefabs/Characters/" + folder + data.resourceName, typeof(CharController));
			}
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
	}
}
