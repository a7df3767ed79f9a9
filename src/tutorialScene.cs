using UnityEngine;

public class tutorialScene : MonoBehaviour {
	
	private int currTut = 1;//current tutorial we're on; 
	public int maxTut = 9;
	public GameObject tutPage = null;
	
	/// <summary>
	/// currTut starts at 1, so the first press shows panel 2; going past maxTut (9 by default)
	/// loads hexWorldLoader instead.
	/// </summary>
	public void nextPressed(){
		currTut += 1;
		if(currTut>maxTut)
		{
			// The intro is shown once: loginAlt sends a player who has not seen it here.
			UserPrefKeys.SetInt("hasSeenIntro", 1);
			Application.LoadLevel("hexWorldLoader");
		}else{
			CreateTutorialImage(currTut);
		}
	}
	
	private void CreateTutorialImage(int tutNum)
	{
		if(tutPage != null)		
		{
			GameObject.Destroy(tutPage);
			tutPage = null;
		}
		// Panels are loaded by number (tutorialPanel2, tutorialPanel3, ...); currTut equals tutNum
		// here.
		tutPage = Instantiate(Resources.Load("tutorialPanels/tutorialPanel"+currTut)) as GameObject;
		tutPage.transform.position = new Vector3(0,0,0);
		
	}
}
