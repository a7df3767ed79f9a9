/*
 * Gives an object a short bounce: setting m_Touched enlarges it by 5% on the next frame, and after
 * m_Delay seconds it snaps back to the scale captured in Awake and clears the flag.
 */
using UnityEngine;

//prototype script for bouncy buttons

public class MouseBloop : MonoBehaviour
{
    public bool m_Touched;
    static float m_Delay = 0.0833f;
    float m_Timer;
    float m_ScaleChange = 1.05f;
    /// <summary>
    /// Baseline scale recorded once in Awake; every bounce restores to this value, and the z axis
    /// is always forced to 1.
    /// </summary>
    Vector3 m_LocalScale = Vector3.zero;

    void Awake()
    {
        m_LocalScale = transform.localScale;
    }

    void Update()
    {
        if (m_Touched)
        {
            // Only the first frame of a bounce sees a zero timer, so the enlarged scale is set
            // once, then held until the delay passes.
            if (m_Timer <= 0.0f)
            {
                transform.localScale = new Vector3(m_LocalScale.x * m_ScaleChange, m_LocalScale.y * m_ScaleChange, 1.0f);
            }
            else if (m_Timer >= m_Delay)
            {
                transform.localScale = m_LocalScale;
                m_Touched = false;
                m_Timer = 0.0f;
                return;
            }

            m_Timer += Time.deltaTime;
        }
    }
}
