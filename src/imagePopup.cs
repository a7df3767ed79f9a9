/*
 * Takes an image as a child of this popup and turns both toward the main camera every frame.
 */
using UnityEngine;

public class imagePopup : GameMenu {
    public Camera mainCam;
    private Vector3 org;
    private Vector3 newPosObj;
    public GameObject inner;

    public void Setup(GameObject imgObj, Vector3 innerOffset) {
        this.inner = imgObj;
        mainCam = Camera.main;
        imgObj.transform.parent = transform;
        // Translate uses the image's own axes by default, so the offset follows its rotation.
        imgObj.transform.Translate(innerOffset);
    }

    void Update() {
        if (inner != null) {
            transform.LookAt(mainCam.transform.position, Vector3.up);
            inner.transform.eulerAngles = mainCam.transform.eulerAngles;
            inner.transform.Rotate(0, 180, 0);
        }
    }

}
