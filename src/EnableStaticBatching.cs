using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// At Awake, combines all descendants under this object into static batches rooted here. Those
/// children should not be moved on their own afterwards.
/// </summary>
public class EnableStaticBatching : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        List<GameObject> batchList = new List<GameObject>();
        //iterate on my 'root' level items
        foreach (Transform child in gameObject.transform)
        {
            //put all of my children into an array
            Transform[] gcChildren = child.GetComponentsInChildren<Transform>();
            //iterate the array and add children to batchList
            for (int i = 0; i < gcChildren.Length; i++)
                batchList.Add(gcChildren[i].gameObject);
            //also add parent, though it has no MEshDat component, may not be required to remove, tho may be required to add
            if (!batchList.Contains(child.gameObject))
                batchList.Add(child.gameObject);
        }
        StaticBatchingUtility.Combine(batchList.ToArray(), gameObject);
	}
}
