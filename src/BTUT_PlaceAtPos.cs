/*
 * Moves its own game object, once at start, to a point given as percentages of the orthographic
 * view of the object named UICamera. 0,0 is the view's lower-left corner and 100,100 its
 * upper-right, and each percentage is clamped to 0–100 first.
 */
using UnityEngine;

public class BTUT_PlaceAtPos : MonoBehaviour {

    public Vector2 m_PlaceOffsetOnScreen = Vector2.zero; //percentages

    private void Start() {

        Place(gameObject, m_PlaceOffsetOnScreen.x, m_PlaceOffsetOnScreen.y);
    }

    private void Place(GameObject obj, float xPer, float yPer) {

        xPer = Mathf.Clamp(xPer, 0, 100);
        yPer = Mathf.Clamp(yPer, 0, 100);

        Camera uiCam = GameObject.Find("UICamera").camera;

        if (uiCam != null) {

            //origin is in middle
            float OrthoHeight = 2 * uiCam.orthographicSize; //2x zoom amount
            float OrthoWidth = OrthoHeight * uiCam.aspect; //2x

            float xMin = uiCam.transform.position.x - OrthoWidth / 2;
            float xMax = uiCam.transform.position.x + OrthoWidth / 2;
            // Example: a camera at x 0 with size 5 and aspect 1.5 is 15 wide, so xMin is -7.5, and
            // 20 percent lands at -7.5 + 15 * 0.2 = -4.5.
            float xNew = xMin + Mathf.Abs((xMin - xMax)) * (xPer * 0.01f);

            float yMin = uiCam.transform.position.y - uiCam.orthographicSize;
            float yMax = uiCam.transform.position.y + uiCam.orthographicSize;
            float yNew = yMin + Mathf.Abs((yMin - yMax)) * (yPer * 0.01f);

            obj.transform.position = new Vector3(xNew, yNew, 3.0f);
        }
    }
}
