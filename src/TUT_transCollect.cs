/*
 * Waits 0.01 seconds, then searches for goOnObjName each frame. The first time it is found, this
 * object takes its x and y, keeps its own z, and is shifted by Offset in local space; searching
 * then stops.
 */
using UnityEngine;

public class TUT_transCollect : MonoBehaviour
{

	public Vector3 Offset;
	
	GameObject goFind;
	public string goOnObjName;
	bool isFound = false;
	float t = 0.01f;
	
	// Update is called once per frame
	void Update ()
	{
		if (isFound) return;
		
		if (t <= 0f)
		{
			if( string.IsNullOrEmpty( goOnObjName ) ) return;
			
			goFind = GameObject.Find(goOnObjName);
			if (goFind != null)
			{
				transform.position = new Vector3(goFind.transform.position.x, goFind.transform.position.y, transform.position.z);
				transform.Translate(Offset);
				
				isFound = true;
			}
		}
		else
		{
			t -= Time.deltaTime;
		}
	}
}
