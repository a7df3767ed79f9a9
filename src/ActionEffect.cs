/*
 * Base class for battle effects that report progress through static flags shared by every
 * instance. Subclasses call readyForHitAni when targets should play their get-hit animation and
 * effectIsDone when finished. isEffectDone is true only once both flags are set. reset must run
 * before the next effect because the flags outlive any one effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using taldavio.Battle;
using taldavio.Battle.Actions;
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;

/// <summary>
/// Base class for all Action Effects
/// An Action Effect is usually a cast-effect, hit-effect, or some special effect
/// </summary>
public abstract class ActionEffect : MonoBehaviour, IEffect
{

    public static void reset()
    {
        effectDone = false;
        readyToPlayGetHit = false;
    }
    
    /// <summary>
    /// Hit effects never set effectDone, so only a non-hit effect can mark the action complete.
    /// </summary>
    protected void effectIsDone()
    {
        if (!isHitEffect)
            effectDone = true;
    }

    /// <summary>
    /// isHitEffect is stored before the virtual overload runs, so a later effectIsDone call sees
    /// it.
    /// </summary>
    public void initEffect(CharController c, CharController t, bool isHitEffect)
    {
        this.isHitEffect = isHitEffect;
        initEffect(c, t);
    }

	public virtual void destroyEffect ()
	{
    }

    public virtual void initEffect(CharController c, SkillTarget t)
    {

    }

    public virtual void initEffect(CharController c, List<SkillTarget> t)
    {

    }

    public virtual void initEffect(CharController c, CharController t)
    {

    }

    public virtual void initEffect(CharController c, List<CharController> t)
    {

    }

    public GameObject getGameObject()
    {
        return this.gameObject;
    }

    public static bool effectDone = false;

    protected bool isHitEffect;
    public static ActionEffect currentEffect = null;

    //---------------------GET HIT------------//
    public static bool readyToPlayGetHit = false;
    /// <summary>
    /// Per-target hit results that BasicAttackTeamTimer walks; null means it spawns no target
    /// effects.
    /// </summary>
    public static List<ActionFloatingData> data = null;

    
    public static bool isEffectDone()
    {
        if (effectDone && readyToPlayGetHit)
            return true;
        else
            return false;
    }
    
    protected void readyForHitAni()
    {
        readyToPlayGetHit = true;
    }
    public static bool isReadyToPlayGetHit()
    {
        return readyToPlayGetHit;
    }
}
