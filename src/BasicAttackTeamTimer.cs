/*
 * Plays an optional start effect at the attacker, then an attack effect on each target in
 * ActionEffect.data, staggered by multipleAttackDelay. Each target triggers its get-hit through
 * SkillManager after getHitDelay. After all targets it waits getHitDelay plus
 * additionalEffectTime, signals ready and done, and destroys itself together with its child
 * effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using taldavio.Battle;
using taldavio.Battle.Actions;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Characters;

public class BasicAttackTeamTimer : ActionEffect
{
    private CharController target;
	private CharController attacker;
    public GameObject startEffect;
    public GameObject attackEffect;
    public float startEffectTime = 3;
    public float multipleAttackDelay = 1;
    public float additionalEffectTime = 2;
    public float getHitDelay = 2;

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(startEffectTime);
        
        // Only the stagger delays are awaited here. With 3 targets, start 3, stagger 1, getHit 2
        // and additional 2, targets spawn at 3, 4 and 5 and get hit at 5, 6 and 7, and the
        // completion signals fire at 10.
        yield return StartCoroutine(playTargetEffects());
        yield return new WaitForSeconds(getHitDelay);
        yield return new WaitForSeconds(additionalEffectTime);
		readyForHitAni();
        effectIsDone();
		// Destroying this object also removes the attack and start effects parented under it.
		Destroy(this.gameObject);
    }

    IEnumerator playTargetEffects()
    {
        D.bLog("play target effects()");
        if (ActionEffect.data != null)
        {
            foreach (ActionFloatingData data in ActionEffect.data)
            {
                StartCoroutine(playEffectOnOneTarget(data.targetController.character, data));
                yield return new WaitForSeconds(multipleAttackDelay);
            }
        }
    }

    public IEnumerator playEffectOnOneTarget(ICharacter character, ActionFloatingData data)
    {
        D.bLog("play effect on one target");
        // Parented to this effect so it is cleaned up when the effect is destroyed.
        GameObject ae = Instantiate(attackEffect) as GameObject;
        ae.transform.parent = this.transform;
        ae.transform.position = character.getCharController().transform.position;
        yield return new WaitForSeconds(getHitDelay);
		// Uses the attacker stored by initEffect, so initEffect must run before Start reaches this
		// point.
		SkillManager.Instance.playGetHitOnTarget(data, attacker.character as Character);
    }

    public override void initEffect(CharController c, CharController t)
    {
        target = t;
		attacker = c;
        // The start effect is optional; target and attacker are still recorded when it is missing.
        if (startEffect == null) {
            return;
        }
        GameObject temp = Instantiate(startEffect) as GameObject;
        if (temp == null) {
            return;
        }
        temp.transform.position = c.transform.position;
        temp.transform.rotation = c.transform.rotation;
        temp.transform.parent = this.transform;
    }
}
