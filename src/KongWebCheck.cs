/*
 * Gates the start scene: Start shows textObj while SollenexWebApiBehavior.Instance.kongUID is 0,
 * Update rechecks about once a second, and a nonzero ID or a login callback loads "startScene".
 */
using UnityEngine;

public class KongWebCheck : MonoBehaviour
{
	public GameObject textObj;

	
	public void Start()
	{
		D.Log("[k] Sollenex web check starts.");

		if(SollenexWebApiBehavior.Instance.kongUID == 0)
		{
			textObj.SetActive(true);
		}else{
            textObj.SetActive(false);
			proceed();
		}
		
	}

	float upcheck =0;
	void Update()
	{
		upcheck += Time.deltaTime;
		if(upcheck > 1f){
			if(SollenexWebApiBehavior.Instance.kongUID != 0){
				proceed();
			}else{
				upcheck = 0;
			}
		}
	}

	public void proceed()
	{
        Application.LoadLevel("startScene");
	}

	
	public void LoginPressed()
	{
		D.Log("[k] show kong login lightbox.");
		SollenexWebApiBehavior.Instance.showLoginLightBox(proceed);
	}
}
