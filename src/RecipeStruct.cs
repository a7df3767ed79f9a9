/*
 * Describes a forge recipe: the forge level it needs, its gold, silver, lumber and ore costs, its
 * collect time and the item it gives. The constructor resolves that item from the item database by
 * ID.
 */
using UnityEngine;

public struct RecipeStruct{
	
	public string name;
	public int ID;
	public int reqForgeLevel;
	
	public ItemStruct giveItem;

    public int goldCost;
    public int silverCost;
    public int lumberCost;
    public int oreCost;


	
	public int collectTime;
	public RecipeStruct(int ID, string name, int giveItemID, int reqForgeLevel, int goldCost, int silverCost, int lumberCost, int oreCost, int collectTime){
		this.ID = ID;
		this.name = name;
		this.reqForgeLevel = reqForgeLevel;

        this.goldCost = goldCost;
        this.silverCost = silverCost;
        this.lumberCost = lumberCost;
        this.oreCost = oreCost;

		this.collectTime = collectTime;
        // IDs of -10 or lower skip the database lookup and leave giveItem as an empty default
        // item.
        if (giveItemID > -10)
        {
            giveItem = Database.itemDB.GetItemInfoByID(giveItemID);
        }
        else
        {
            giveItem = new ItemStruct();
        }
	}
}
