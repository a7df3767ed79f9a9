/*
 * Holds a key ID and quantity; the == and != operators treat two keys as equal only when both
 * fields match.
 */
using UnityEngine;

public struct KeyStruct{
	
	public int id;
	public int quantity;

	public KeyStruct(int id, int quantity){
		this.id = id;
		this.quantity = quantity;
	}
	
	public static bool operator == (KeyStruct s1, KeyStruct s2){
		if (s1.id == s2.id && s1.quantity == s2.quantity)
			return true;
		return false;
	}
	public static bool operator != (KeyStruct s1, KeyStruct s2){
		if (s1.id == s2.id && s1.quantity == s2.quantity)
			return false;
		return true;
	}
	
}
