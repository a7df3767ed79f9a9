/*
 * Holds an id with a head string and a body string, all set by the constructor.
 */
using UnityEngine;

public class LimitedQuedItem
{
	public int liid;
	public string head = string.Empty;
	public string body = string.Empty;
	
	public LimitedQuedItem(int l, string h, string b)
	{
		liid = l;
		head = h;
		body = b;
	}
}
