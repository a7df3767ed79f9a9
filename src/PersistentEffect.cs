using UnityEngine;

/// <summary>
/// An effect object that stays in the battle over several turns (a frozen block, a trap) and is
/// told which part of its life to play.
/// </summary>
public class PersistentEffect : MonoBehaviour
{
	/// <summary>
	/// The effect's closing part, played as it goes.
	/// </summary>
	public const int Outro = 2;
}
