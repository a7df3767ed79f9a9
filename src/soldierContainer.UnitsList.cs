/*
 * MonoBehaviour that exposes a count and a padding defaulting to 50.
 */
using UnityEngine;

public class soldierContainer : MonoBehaviour
{
	public int count;
	public int padding = 50;
	
}
