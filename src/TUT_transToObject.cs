/*
 * Moves this object onto a named object once. It waits wait_time seconds, then a further 0.2
 * seconds, then searches each frame until the object exists. It then copies that object's x and y,
 * keeps its own z and applies Offset locally.
 */
using UnityEngine;

public class TUT_transToObject : MonoBehaviour
{

	public Vector3 Offset;
	
	GameObject goFind;
	public string goOnObjName;
	bool found = false;
	public float wait_time;
	private bool waiting = true;
	float t = 0.2f;
	void Start () 
	{
		if( string.IsNullOrEmpty( goOnObjName ) ) return;
		
		goFind = GameObject.Find(goOnObjName);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// wait_time is consumed first; an inspector value of 0 or less ends the wait on the first
		// frame.
		if (waiting)
		{
			wait_time -= Time.deltaTime;
			if (wait_time <= 0.0f)
				waiting = false;
			else
				return;
		}
		
		if (found) return;
		
		
		// t only starts counting after the wait ends, so the two delays add up, e.g. 1.0 + 0.2 =
		// 1.2 seconds.
		if (t <= 0f)
		{
			if( string.IsNullOrEmpty( goOnObjName ) ) return;
			
			goFind = GameObject.Find(goOnObjName);
			if (goFind != null && !found)
			{
				transform.position = new Vector3(goFind.transform.position.x, goFind.transform.position.y, transform.position.z);
				
				transform.Translate(Offset);
				
				found = true;
			}
		}
		else
		{
			t -= Time.deltaTime;
		}
	}
}
