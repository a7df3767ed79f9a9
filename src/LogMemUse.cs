/*
 * Turns on the battle and menu logging flags and the profiler while enabled, and calls LogMem
 * every five seconds until it is disabled.
 */
using taldavio.Local;
using UnityEngine;

public class LogMemUse : MonoBehaviour {

	
    private float m_DelayBeforeNextLog = 5.0f;

    private void OnEnable()
    {
        LocalSettings.battleLogging = true;
        LocalSettings.menuLogging = true;
        Profiler.enabled = true;

        InvokeRepeating("LogMem", 0.0f, m_DelayBeforeNextLog);
    }

    private void OnDisable()
    {
        CancelInvoke("LogMem");
    }

    private void LogMem()
    {
    }
}
