using UnityEngine;

public class Questforce : MonoBehaviour {
	
	public UITextField testField;
	
	public void goPressed()
	{
		// int.Parse throws on empty or non-numeric text, so the field must hold a quest ID.
		int newQ = int.Parse(testField.Text);
	
		QuestStruct qSave = Database.questDB.GetQuestByID(newQ);
		Hex hSave = HexWorldMainManager.Instance.GetHexByID(75);//hex that is used in battle file for now;
		HexworldMenuManager.Instance.OpenPreBattleSelectMenu(hSave,qSave,true,75f,85f,1);
	}
}
