using UnityEngine;

//Copy of quest item from Server Manager
public struct QuestKeyStruct{
	
	public int questID;
	public int ID;
	public int quantity;

	public QuestKeyStruct(int questID, int ID, int quantity){
		this.ID = ID;
		this.questID = questID;
		this.quantity = quantity;
	}
}
