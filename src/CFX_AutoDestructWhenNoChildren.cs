using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Destroys itself on the first frame after its last child is gone.
        if(transform.GetChildCount() == 0)
            GameObject.Destroy(gameObject);
	}
}
