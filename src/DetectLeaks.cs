/*
 * Keeps its GameObject alive across scene loads via DontDestroyOnLoad.
 */
using UnityEngine;


public class DetectLeaks : MonoBehaviour {
    void Start () {
        DontDestroyOnLoad(this.gameObject);
    }
}
