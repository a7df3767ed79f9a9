/*
 * Turns on myEffect after about 1.5 seconds of Update time, as long as myHex.isConquered is 0 or
 * less. Start hides the effect first. Nothing in this code hides it again once shown.
 */
using UnityEngine;

public class HexFireEventSelector : MonoBehaviour
{
	public Hex myHex;

	public GameObject myEffect;

	private float waitinit;

	public HexFireEventSelector()
	{
		this.waitinit = 1.5f;
	}

	private void Start()
	{
		if (this.myEffect != null)
		{
			this.myEffect.SetActive(false);
		}
	}

	private void Update()
	{
		if (this.waitinit >= 0f)
		{
			this.waitinit -= Time.deltaTime;
		}
		if (this.waitinit <= 0f && this.myHex != null && this.myEffect != null && this.myHex.isConquered <= 0)
		{
			this.myEffect.SetActive(true);
		}
	}
}
