/*
 * Loops an object between two poses of position and scale using EZAnimation. Start stores the
 * origin and scale, then polls CheckAnimations every 0.1 s, which starts BounceIn. BounceIn's
 * position callback clears all handles and sets BOUNCE_OUT, so the next poll starts BounceOut,
 * whose callback sets BOUNCE_IN again. A non-null handle means that leg has been started and not
 * yet cleared. OnDrawGizmos draws both poses.
 */
using UnityEngine;

/// <summary>
/// Bounch animation component.
/// Useful for side-activated menu items.
/// </summary>

public class BounceAnim : MonoBehaviour
{
	SpriteBase m_Sprite;

	/// <summary>
	/// Tells CheckAnimations which leg to start next; NONE holds only until the first leg finishes.
	/// </summary>
	enum ANIM_STATE
	{
		NONE,
		BOUNCE_IN,
		BOUNCE_OUT
	}

	//animator instance
	private static EZAnimator m_EZAnimator = null;

	//start offset
	public Vector3 m_StartOffset = Vector3.zero;

	//initial object scale
	public Vector3 m_StartScale = Vector3.one;

	//start interpolation
	public EZAnimation.EASING_TYPE m_StartOffInterpolation = EZAnimation.EASING_TYPE.Default;

	//initial scale interpolation
	public EZAnimation.EASING_TYPE m_StartScaInterpolation = EZAnimation.EASING_TYPE.Default;

	//start animation duration
	public float m_StartDuration = 1.0f;

	//end offset
	public Vector3 m_EndOffset = Vector3.zero;

	//end object scale
	public Vector3 m_EndScale = Vector3.one;

	//end interpolation
	public EZAnimation.EASING_TYPE m_EndOffInterpolation = EZAnimation.EASING_TYPE.Default;

	//end scale interpolation
	public EZAnimation.EASING_TYPE m_EndScaInterpolation = EZAnimation.EASING_TYPE.Default;

	//animation duration
	public float m_EndDuration = 1.0f;

	private Vector3 m_Origin = Vector3.zero;
	private EZAnimation m_StartPos = null;
	private EZAnimation m_EndPos = null;
	private EZAnimation m_StartSca = null;
	private EZAnimation m_EndSca = null;
	/// <summary>
	/// When true, both completion callbacks return before clearing handles or switching direction,
	/// so the loop stops after the current leg.
	/// </summary>
	private bool m_DontAllowRestart = false;
	private ANIM_STATE m_AnimationState = ANIM_STATE.NONE;

	// Use this for initialization
	void Start () 
	{
		if (m_EZAnimator == null) m_EZAnimator = EZAnimator.instance;
		m_Sprite = gameObject.GetComponentInChildren<SpriteBase>();
		m_Origin = transform.localPosition;
		// Replaces the inspector's start scale with the current scale, so every bounce begins from
		// the object's own size.
		m_StartScale = transform.localScale;
		// A new leg starts on the first poll after the handles are cleared, so it can begin up to
		// 0.1 s late.
		InvokeRepeating("CheckAnimations", 0, 0.1f);
	}
	
	void CheckAnimations(){
		switch (m_AnimationState)
		{
		case ANIM_STATE.NONE:
			if(m_StartPos == null && m_StartSca == null){BounceIn();}
			break;
			
		case ANIM_STATE.BOUNCE_IN:
			if(m_StartPos == null && m_StartSca == null){BounceIn();}
			break;
			
			// When bounce out is playing
		case ANIM_STATE.BOUNCE_OUT:
			if(m_EndPos == null && m_EndSca == null){BounceOut();}
			break;
		}
	}

	/// <summary>
	/// Only the position animation has a completion callback; the scale animation shares
	/// m_StartDuration, so both finish together.
	/// </summary>
	private void BounceIn()
	{
		// create position animation
		m_StartPos = AnimatePosition.Do(
		                                gameObject,
		                                EZAnimation.ANIM_MODE.By,
		                                m_Origin + m_StartOffset,
		                                m_Origin + m_EndOffset,
		                                EZAnimation.GetInterpolator(m_StartOffInterpolation),
		                                m_StartDuration,
		                                0.0f,
		                                null,
		                                AnimStartFinished);

		// create scale animation
		m_StartSca = AnimateScale.Do
		(
		 gameObject,
		 EZAnimation.ANIM_MODE.By,
		 m_StartScale,
		 m_EndScale,
		 EZAnimation.GetInterpolator(m_StartScaInterpolation),
		 m_StartDuration,
		 0.0f,
		 null,
		 null
		 );
	}

	/// <summary>
	/// Mirrors BounceIn, going from the end pose back to the start pose over m_EndDuration, with
	/// AnimEndFinished as the callback.
	/// </summary>
	private void BounceOut()
	{
		// create position animation
		m_EndPos = AnimatePosition.Do(
		                              gameObject,
		                              EZAnimation.ANIM_MODE.By,
		                              m_Origin + m_EndOffset,
		                              m_Origin + m_StartOffset,
		                              EZAnimation.GetInterpolator(m_EndOffInterpolation),
		                              m_EndDuration,
		                              0.0f,
		                              null,
		                              AnimEndFinished
		                              );

		// create scale animation
		m_EndSca = AnimateScale.Do
		(
		 gameObject,
		 EZAnimation.ANIM_MODE.By,
		 m_EndScale,
		 m_StartScale,
		 EZAnimation.GetInterpolator(m_EndScaInterpolation),
		 m_EndDuration,
		 0.0f,
		 null,
		 null
		 );
	}

	private void AnimStartFinished(EZAnimation anim)
	{
		if(m_DontAllowRestart  || gameObject == null){return;}
		// Clearing the handles is what allows the next poll to start the opposite leg.
		EndAnimations();
		m_AnimationState = ANIM_STATE.BOUNCE_OUT;
	}

	private void AnimEndFinished(EZAnimation anim)
	{
		if(m_DontAllowRestart || !gameObject){return;}
		EndAnimations();
		m_AnimationState = ANIM_STATE.BOUNCE_IN;
	}

	/// <summary>
	/// Calls Stop on the whole game object once for each non-null handle and then nulls that
	/// handle; right after BounceIn this makes two calls.
	/// </summary>
	public void EndAnimations(){
		if( gameObject == null){return;}
		if(m_StartPos != null) {if(m_EZAnimator != null) m_EZAnimator.Stop(gameObject); m_StartPos = null;}
		if(m_EndPos != null) {if(m_EZAnimator != null) m_EZAnimator.Stop(gameObject); m_EndPos = null;}
		if(m_StartSca != null) {if(m_EZAnimator != null) m_EZAnimator.Stop(gameObject); m_StartSca = null;}
		if(m_EndSca != null) {if(m_EZAnimator != null) m_EZAnimator.Stop(gameObject); m_EndSca = null;}
	}

	void OnDestroy()
	{
		EndAnimations();
	}
	
	/// <summary>
	/// m_Origin is read only when a leg is created, so the new origin applies from the next leg
	/// onward.
	/// </summary>
	public void SetOrigin(Vector3 position){
		m_Origin = position;
	}
	
	void OnDrawGizmos()
	{
		// In edit mode the origin follows world position, while at runtime it holds local
		// position.
		if (Application.isPlaying == false)
		{
			m_Origin = transform.position;
			if (m_Sprite == null) m_Sprite = gameObject.GetComponentInChildren<SpriteBase>();
		}

		if (m_Sprite != null)
		{
			// Needs a parent; the boxes are drawn in the parent's space.
			Gizmos.matrix = transform.parent.transform.localToWorldMatrix;
			Gizmos.DrawWireCube ( m_Origin + m_StartOffset, new Vector3(m_Sprite.width, m_Sprite.height, 0f));
			// The end box is scaled on x and y; for example, a 100x50 sprite with end scale 1.2
			// gives a 120x60 box.
			Gizmos.DrawWireCube ( m_Origin + m_EndOffset, new Vector3(m_Sprite.width * m_EndScale.x, m_Sprite.height * m_EndScale.y, 0f));
			Gizmos.DrawLine( m_Origin + m_StartOffset, m_Origin + m_EndOffset);
			Gizmos.DrawWireSphere(m_Origin + m_StartOffset, m_Sprite.width/25f);
			Gizmos.DrawWireSphere(m_Origin + m_EndOffset, m_Sprite.height/25f);
		}
	}
}
