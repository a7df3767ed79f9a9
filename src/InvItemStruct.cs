/*
 * Pairs an item with a quantity; the int constructor looks the item up in the item database.
 * Equality compares only item ID and quantity, so other item fields are ignored.
 */
using UnityEngine;

public struct InvItemStruct{
	
	public  ItemStruct item;
	public  int quantity;

	public InvItemStruct(ItemStruct i, int iquantity){
		item = i;
		quantity = iquantity;
	}
	public InvItemStruct(int iid1, int iquantity){
		item = Database.itemDB.GetItemInfoByID(iid1);
		quantity = iquantity;
	}
	
	public static bool operator == (InvItemStruct s1, InvItemStruct s2){
		if (s1.item.id == s2.item.id && s1.quantity == s2.quantity)
			return true;
		return false;
	}
	public static bool operator != (InvItemStruct s1, InvItemStruct s2){
		if (s1.item.id == s2.item.id && s1.quantity == s2.quantity)
			return false;
		return true;
	}
}
