/*
 * Test harness that fills BattleOverData with generated results in Start and opens the win/loss
 * menu on the fifth frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class menuTest : MonoBehaviour
{
	private int count = 0;
	public PackedSprite wewe;
	public HealthBarCombat hbc;
	private int wasvictory = 1;
	
	void Update()
	{
		count++;
		if ( count == 5 )
		{
			// A wasVictory of 1 opens the victory screen; any other value opens the loss screen.
			if ( BattleOverData.wasVictory == 1 )
			{
				MenuManager.Instance.OpenWinLossMenu(true, 50f, 50f, 1);
			}
			else
			{
				MenuManager.Instance.OpenWinLossMenu(false, 50f, 50f, 1);
			}
		}
		if ( count == 2500 )
		{
			D.Log("file ");
		}
	}
	
	void Start()
	{
		// Copies the private flag, which is 1, so the test shows a win unless this is changed.
		BattleOverData.wasVictory = wasvictory;
		MenuManager.Instance.Init();
		
		List<BattleOverCharResult> results = new List<BattleOverCharResult>();
		foreach ( taldavio.Battle.Characters.Character character in BattleLoadData.importChars )
		{
			int resultValue = 1;
			// Random.Range on integers excludes the upper bound, so experience is 70000 to 79999.
			int experience = Random.Range(70000, 80000);
			// Builds one result for each imported character, using its id, class and current
			// level.
			results.Add(new BattleOverCharResult(character.id, resultValue, experience, 10, 0, character.classID, character.getLevel(), 10));
		}
		
		hbc = MenuManager.Instance.OpenHealthBar(new Vector3(0f, 0f, 0f), Color.red, 1f, 100, 100, 100, 1, false);
		BattleOverData.charResults = results;
		
		List<BattleOverCharResult> enemyResults = new List<BattleOverCharResult>();
		// Adds five identical placeholder enemy results.
		for ( int i = 0; i < 5; i++ )
		{
			enemyResults.Add(new BattleOverCharResult(1, 0, 10, 10, 2, 10, 1, 1));
		}
		BattleOverData.enemyResults = enemyResults;
		BattleOverData.numCoinsEarned = 300;
	}
}
