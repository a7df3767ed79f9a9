using UnityEngine;

/// <summary>
/// Tutorial box step that turns the page by itself after a fixed delay, while the fuse's or the
/// promotion's effect plays.
/// </summary>
public class TUT_autoTimer : TUT_base {
	public float m_DelayBeforeSkipping = 3.0f;
	
	void Update () {
		if( myParent != null ) {
			m_DelayBeforeSkipping -= Time.deltaTime;
			if( m_DelayBeforeSkipping <= 0 ) {
				IsDone();
			}
		}
	}
}
