/*
 * Holds a SpriteText that displays a percentage value.
 */
using UnityEngine;

public class dlmPiece : MonoBehaviour
{
	public SpriteText percentage;
}
