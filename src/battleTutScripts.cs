/*
 * Two tutorial step watchers, each setting two flags from keyboard or mouse input. Once both flags
 * are set, each waits a short time before telling CustomMapEventManager that its step has ended.
 */
using UnityEngine;
using Battle.CustomMapEvents;


public class WebRotateTut : MonoBehaviour
{



    private bool rotate1 = false;
    private bool rotate2 = false;


    private float waitTillEnd = 0.3f;







    // Update is called once per frame
    void Update()
    {
        // Control plus left click sets both rotation flags in a single frame.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Mouse0))
        {
            D.LogWarning("rotation 1 complete");
            rotate1 = true;
            rotate2 = true;
        }

        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.LeftCommand))
        {
            rotate1 = true;
        }
        // A plain left or right click sets only the second flag; shift or command is still needed
        // for the first.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            rotate2 = true;
        }

        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            rotate2 = true;
        }


        if ((rotate1) && (rotate2))
        {
            waitTillEnd -= Time.deltaTime;
            if (waitTillEnd <= 0)
            {
                // The flags stay set after firing, so this 50-second reset delays a repeat call
                // rather than stopping it.
                waitTillEnd = 50f;
                CustomMapEventManager.rotateEnd();
            }
        }
    }
}




public class WebZoomTut : MonoBehaviour
{



    private bool zoomedIn = false;
    private bool zoomedOut = false;


    private float waitTillEnd = 0.2f;







    // Update is called once per frame
    void Update()
    {
        // Arrow keys, main-row plus/equals and minus/underscore, and keypad plus/minus are
        // alternative bindings for zooming in and out.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            zoomedIn = true;
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            zoomedOut = true;
        }

        if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.Equals))
        {
            zoomedIn = true;
        }
        if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore))
        {
            zoomedOut = true;
        }


        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            zoomedIn = true;
        }
        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            zoomedOut = true;
        }


        if ((zoomedIn) && (zoomedOut))
        {
            // Example: once both flags are set, pinchEnd runs after 0.2 seconds of summed frame
            // time.
            waitTillEnd -= Time.deltaTime;
            if (waitTillEnd <= 0)
            {
                waitTillEnd = 50f;
                CustomMapEventManager.pinchEnd();
            }
        }
    }
}
