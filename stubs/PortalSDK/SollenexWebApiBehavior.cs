// Stand-in for the portal SDK's web-player behaviour (SollenexWebApiBehavior). There is
// no portal page here: no portal user is signed in (kongUID 0, empty token) and the sign-in box
// never signs anyone in.
using System;
using UnityEngine;

public class SollenexWebApiBehavior : MonoBehaviour
{
	private static SollenexWebApiBehavior instance;

	public long kongUID = 0;
	public string gameAuthToken = string.Empty;

	public static SollenexWebApiBehavior Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("PortalWebApi");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SollenexWebApiBehavior>();
			}
			return instance;
		}
	}

	/// <summary>The callback runs once a portal user signs in, which never happens here.</summary>
	public void showLoginLightBox(Action onSignedIn)
	{
		Debug.Log("[portal] sign-in box requested (no portal here)");
	}
}
