using UnityEngine;

/// <summary>
/// Pulses this object's colour between two colours, once per m_Period seconds there and back.
/// While m_StayOnFirstColor is set it holds the first colour.
/// </summary>
public class colorchanger : MonoBehaviour
{
	public Color m_FirstColor = Color.white;
	public Color m_SecondColor = Color.yellow;
	public float m_Period = 1f;
	public bool m_StayOnFirstColor = false;

	private float m_Time;

	void Update()
	{
		if (renderer == null)
		{
			return;
		}
		if (m_StayOnFirstColor || m_Period <= 0f)
		{
			m_Time = 0f;
			renderer.material.color = m_FirstColor;
			return;
		}
		m_Time += Time.deltaTime;
		// 0 at the start of a period, 1 half way, back to 0 at its end.
		float t = Mathf.PingPong(m_Time * 2f / m_Period, 1f);
		renderer.material.color = Color.Lerp(m_FirstColor, m_SecondColor, t);
	}
}
