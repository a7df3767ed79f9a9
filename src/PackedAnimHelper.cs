/*
 * Hides a packed sprite at start and, after delay seconds, shows it and plays its first animation
 * once.
 */
using UnityEngine;

public class PackedAnimHelper : MonoBehaviour
{
	public PackedSprite packedSprite;
	/// <summary>
	/// At the default of -10 the sprite never appears; zero or more counts down and then reveals
	/// it, and -30 marks it as done.
	/// </summary>
	public float delay = -10f;
	
	void Start()
	{
		packedSprite.Hide(true);
		packedSprite.gameObject.renderer.enabled = false;
	}
	
	void Update()
	{
		if ( delay >= 0f )
		{
			delay -= Time.deltaTime;
		}
		else if ( delay < 0f && delay > -10f )
		{
			packedSprite.Hide(false);
			packedSprite.gameObject.renderer.enabled = true;
			delay = -30f;
			packedSprite.PlayAnim(0);
		}
	}
}
