/*
 * Chooses the phone or normal tutorial prefab path by device quality, loads it from Resources and
 * instantiates it. In the HexWorld scene, when statHold.SollenexPanelEnabled is set, it also
 * attaches a KongButtonSimple child scaled by device. The spawner destroys itself afterwards
 * whatever the outcome.
 */
using UnityEngine;

public class Tutorial_Spawner : MonoBehaviour {
	
	public string m_NormalTutorial_Path = string.Empty;
	public string m_PhoneTutorial_Path = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		
		
		// normal
		string resourcePath = string.Empty;
		switch (statHold.RetinaQuality)
		{
		case statHold.Quality.PHONE:
		case statHold.Quality.PHONE_NON_RETINA:
			resourcePath = m_PhoneTutorial_Path;
			break;
		case statHold.Quality.RETINA:
		case statHold.Quality.NON_RETINA:
		// Any other quality value uses the normal path.
		default:
			resourcePath = m_NormalTutorial_Path;
			break;
		}
		D.Log( "><>>>><<>>< LOADING resource_string : " + resourcePath );
		
		GameObject todo = null;
		if (resourcePath.Length > 0)
		{
			todo = Resources.Load(resourcePath) as GameObject;
		}
		
		#region kong version
		if(todo != null)
		{
			GameObject instance = Instantiate(todo) as GameObject;
			if(instance != null)
			{
				if(statHold.SollenexPanelEnabled)
				{
					if(UnityEngine.Application.loadedLevelName == "HexWorld")
					{
						Debug.Log("instaniate tut");
						
						// The extra button is parented under the tutorial instance and scaled to
						// 0.5 on phones or 0.75 otherwise, keeping its z scale.
						GameObject daButt = Instantiate(Resources.Load("prefabs/KongButtonSimple")) as GameObject;
						if(daButt!=null)
						{
							daButt.transform.parent = instance.transform;
							if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
							{
								daButt.transform.localScale = new Vector3(0.5f,0.5f, daButt.transform.localScale.z);
							}else{
								daButt.transform.localScale = new Vector3(0.75f,0.75f, daButt.transform.localScale.z);
							}
						}
					}
				}
			}
		}else
		{
			D.LogWarning("Could not load tutorial '" + resourcePath + "'");
		}
		#endregion
		
		
		// The spawner is one-shot and removes itself whether or not the tutorial loaded.
		Destroy(gameObject);
	}
}
