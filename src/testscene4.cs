/*
 * Loads a Resources prefab, reads its BasicDoubleTimer's ep and that intro effect, instantiates
 * the effect, then destroys it, drops the references and unloads unused assets. It logs each step
 * and pauses between them, 75 seconds of waits in all, before loading sceneLoader.
 */
using UnityEngine;
using System.Collections;

public class testscene4 : MonoBehaviour {
		
	IEnumerator Start () {
		yield return new WaitForSeconds(5);
		
		Debug.Log("loading prefab from Resources");
		// The as cast gives null if nothing is found at this path or it is not a GameObject; the
		// GetComponent call below then throws.
		GameObject go = Resources.Load("Battle/Prefabs/Effects/Shardknight_Attack_Normal_Effect") as GameObject;
		Debug.Log("done "+go);
		
		yield return new WaitForSeconds(10);
		
		Debug.Log("getting component");
		BasicDoubleTimer bdt = go.GetComponent<BasicDoubleTimer>();
		Debug.Log("done "+bdt);
	
        yield return new WaitForSeconds(10);
		
		Debug.Log("getting params");
		EffectTestParams etp = bdt.ep;
		Debug.Log("done "+etp);
        
        yield return new WaitForSeconds(10);
		
		Debug.Log("getting intro effect");
		GameObject ie = etp.introEffect;
		Debug.Log("done "+ie);
        
        yield return new WaitForSeconds(10);
		
		Debug.Log("instantiate intro effect");
		GameObject ie2 = Instantiate(ie) as GameObject;
		Debug.Log("done "+ie2);
        
        yield return new WaitForSeconds(10);
		
		Debug.Log("attempting to release memory...");
		Destroy(ie2);
        // Clearing the locals before UnloadUnusedAssets means this coroutine no longer keeps those
        // objects referenced.
        go = null;
        bdt = null;
        etp = null;
        ie = null;
        ie2 = null;
		Debug.Log("done");
        
        yield return new WaitForSeconds(10);
		
		Debug.Log("unload resource...");
		Resources.UnloadUnusedAssets();
		Debug.Log("done");
		
		yield return new WaitForSeconds(10);
		
		Application.LoadLevel("sceneLoader");
	}
	
	void Update () {
	
	}
}
