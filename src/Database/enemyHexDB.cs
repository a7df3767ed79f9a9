/*
 * Loads quest enemy placements and quest enemy rows from JSON into static tables, and answers
 * lookups by quest enemy id and by quest id. initData resets, reads questEnemyPlacement.json, then
 * calls LoadQuestEnemy, which appends each questEnemy.json row as a QuestEnemyStruct.
 */
namespace Database
{
    using System.Collections.Generic;

    using JsonFx.Json;
	
    public class enemyHexDB
    {
        private static List<HexEnemyStruct> enemyHexs = new List<HexEnemyStruct>();

		private static List<QuestEnemyStruct> enemyQuest = new List<QuestEnemyStruct>();

		private static QuestEnemyPlacement[] enemyPlace;

        public static void tryReset()
        {
            enemyHexs = new List<HexEnemyStruct>();
            enemyQuest = new List<QuestEnemyStruct>();
            enemyPlace = new QuestEnemyPlacement[0];
        }

		public static void initData()
		{
            // The reset matters because LoadQuestEnemy appends to enemyQuest; without it a second
            // call would duplicate every enemy.
            tryReset();
            
            DownloadManager.loadResourceFile("jsons/questEnemyPlacement.json", "questEnemyPlacement");
			string jsonString = DownloadManager.getTextFromFile("questEnemyPlacement");
			enemyPlace = JsonReader.Deserialize<QuestEnemyPlacement[]>(jsonString);
			LoadQuestEnemy();
		}

		private static void LoadQuestEnemy()
		{
			DownloadManager.loadResourceFile("jsons/questEnemy.json", "questEnemy");
			string jsonString = DownloadManager.getTextFromFile("questEnemy");
			questEnemyEntry[] array = JsonReader.Deserialize<questEnemyEntry[]>(jsonString);
			for (int i = 0; i < array.Length; i++)
			{
				enemyQuest.Add(new QuestEnemyStruct(array[i].ID, array[i].questID, array[i].classID, array[i].level, array[i].mp));
			}
		}

		/// <summary>
		/// Returns the first placement whose QuestEnemyID matches, or null.
		/// </summary>
		public static QuestEnemyPlacement GetNmyPlacement(int questNmyID)
		{
			foreach (Database.enemyHexDB.QuestEnemyPlacement questEnemyPlacement in enemyPlace)
			{
				if (questEnemyPlacement.QuestEnemyID == questNmyID)
				{
					return questEnemyPlacement;
				}
			}
			return null;
		}

        /// <summary>
        /// Builds a fresh HexEnemyStruct for every enemy row of the quest, passing 0 first and the
        /// quest enemy ID as the fourth argument; no match gives an empty list.
        /// </summary>
        public static List<HexEnemyStruct> GetEnemiesForQuest(int qID)
        {
            List<HexEnemyStruct> topList = new List<HexEnemyStruct>();
            foreach(QuestEnemyStruct qes in enemyQuest)
            {
                if(qes.questID == qID)
                {
                    topList.Add(new HexEnemyStruct(0, qes.classID, qes.level, qes.ID, qes.mp));
                }
            }
            return topList;
        }

		/// <summary>
		/// Row shape of questEnemyPlacement.json.
		/// </summary>
		public class QuestEnemyPlacement
		{
			public int QuestEnemyID;

			public int x;

			public int y;

			public int aggressive;
		}

		private class enemyEntry
		{
			public int hexID;

			public int classID;

			public int level;
		}

		private class questEnemyEntry
		{
			public int ID;
			public int questID;
			public int classID;
			public int level;
			public int mp;
		}
    }
}
