/*
 * After five seconds of summed frame time, enables tutorial effects 0 and 1 a single time, at the
 * origin and 40 units up.
 */
using UnityEngine;

public class tutMinotroTest : MonoBehaviour {

    private float tpass = 0;
    private bool p1, p2;

    // Update is called once per frame
    void Update () {



        tpass += Time.deltaTime;

        if((tpass > 5) && (!p1)) {
            D.Log("wewe1");
            TutorialSelector.EnableEffect(new Vector3(0,0,0),0);
            TutorialSelector.EnableEffect(new Vector3(0,40,0),1);

            p1 = true;
        }



    }
}
