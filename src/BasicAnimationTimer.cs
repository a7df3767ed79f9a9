/*
 * Timed effect placed on the caster or target that signals the hit moment after hitTime seconds
 * and destroys itself after waitTimeSeconds in total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasicAnimationTimer : ActionEffect
{
    public bool playOnSelf = false;
    public float waitTimeSeconds = 5;
    public float hitTime = 5;

    IEnumerator Start()
    {
        // Keeps the second wait non-negative; for example, wait 3 with hit 5 becomes wait 5, so
        // the second wait is 0.
        if (waitTimeSeconds < hitTime)
            waitTimeSeconds = hitTime;

        yield return new WaitForSeconds(hitTime);
        readyForHitAni();
        yield return new WaitForSeconds(waitTimeSeconds - hitTime);
        // Destroy takes effect at the end of the frame, so effectIsDone on the next line still
        // runs.
        Destroy(this.gameObject);
        effectIsDone();     
    }

    public override void initEffect(CharController c, CharController t)
    {
        if (playOnSelf)
            transform.position = c.transform.position;
        else
            transform.position = t.transform.position;
    }

    void Update()
    {
    }
}
