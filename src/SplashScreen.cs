/*
 * After the start button is pressed and hidden, waits lifespan seconds, fades the background
 * material from its starting colour to black, holds black for postSecond, then loads the battle
 * scene.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
    public float lifespan;
    private Color origColor;
    public GameObject myBack;
    public GameObject myButton;
    private bool startPressed;
    private float second = 0.3f;
    private float currSecond = 0.8f;
    private float postSecond = 0.7f;

	// Use this for initialization
	void Start () {
        origColor = myBack.renderer.material.color;
	}

    public void StartIsPressed() {
        startPressed = true;
        myButton.active = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (startPressed) {
            if (lifespan > 0) {
                lifespan -= Time.deltaTime;
            } else {
                if (currSecond >= 0) {
                    // Color.Lerp clamps t to 0..1, and currSecond starts at 0.8 against second
                    // 0.3, so the colour stays unchanged for the first 0.5 s and then fades over
                    // the last 0.3 s.
                    myBack.renderer.material.color = Color.Lerp(Color.black, origColor, currSecond / second);
                    currSecond -= Time.deltaTime;

                } else if (currSecond < 0 && postSecond > 0) {
                    myBack.renderer.material.color = Color.black;
                    postSecond -= Time.deltaTime;

                } else if (postSecond < 0) {
                    Application.LoadLevel("battleScene");
                }
            }
        }
	}
}
