using UnityEngine;

/// <summary>
/// Moves the battle tutorial to its next page after a fixed delay.
/// </summary>
public class BTUT_TimedNext : TUT_Callback {

    public bool m_HideInstead = false; //meant for the one special tutorial page where we hide the whole window instead of going to the next page
    public float m_DelayBeforeSkipping = 3.0f;

    private void Start() {
        TUT_Callback.RegisterCallback(this);

        // A negative delay is treated as zero.
        if (m_DelayBeforeSkipping < 0) {
            m_DelayBeforeSkipping = 0;
        }

        Invoke("Next", m_DelayBeforeSkipping);
    }

    public override void TheCallback() {
        D.Log("Auto skipping to next Battle Tutorial Page");
    }

    private void Next() {

        TutorialContainer container = GetTutorialContainer;

        if (container != null) {
            container.Next();

            // The page is advanced first, and then the selector index is reset to 0 for the
            // hide-window case.
            if (m_HideInstead) {
                TutorialSelector.CurrentTutorialIndex = 0;
            }
        }
        else {
            D.LogWarning("Battle Tutorial couldn't locate Tutorial Container!");
        }

    }
}
