/*
 * Loads and instantiates the UI prefab whose resource path matches the device quality in
 * statHold.RetinaQuality when the object wakes. Retina and any unlisted quality share the retina
 * path.
 */
using UnityEngine;

public class UIQualitySelector : MonoBehaviour 
{
	public 	string 			m_RetinaUI_Path		= "prefabs/UI/UI";
	public 	string 			m_NonRetinaUI_Path	= "prefabs/UI/UI";
	public	string 			m_Phone_Path		= "IPhone/UI_IPhone";
	public  string 			m_PhoneNR_Path		= "IPhone_nonret/UI_IPhone_NR";
	
	private GameObject 		m_CurrentUI			= null;
	
	private void Awake()
	{
		switch (statHold.RetinaQuality)
		{
		case statHold.Quality.NON_RETINA:
			SelectNonRetina();
			break;
		case statHold.Quality.PHONE:
			SelectPhone();
			break;
		case statHold.Quality.PHONE_NON_RETINA:
			SelectPhoneNR();
			break;
		default:
		case statHold.Quality.RETINA:
			SelectRetina();
			break;
		}
		
		if (m_CurrentUI != null) 
		{
			// Renaming drops the "(Clone)" suffix Unity adds, so the instance is named "UI". A
			// loaded asset that is not a GameObject leaves m_CurrentUI null and skips this.
			m_CurrentUI.name = "UI";
		}
	}
	
	private void SelectRetina()
	{
		m_CurrentUI = Instantiate(Resources.Load(m_RetinaUI_Path)) as GameObject;
	}
	
	private void SelectNonRetina()
	{
		m_CurrentUI = Instantiate(Resources.Load(m_NonRetinaUI_Path)) as GameObject;
	}
	
	private void SelectPhone()
	{
		m_CurrentUI = Instantiate(Resources.Load(m_Phone_Path)) as GameObject;
	}
	
	private void SelectPhoneNR()
	{
		m_CurrentUI = Instantiate(Resources.Load(m_PhoneNR_Path)) as GameObject;
	}
}
