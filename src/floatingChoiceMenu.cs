/*
 * Shows a cancel and an accept button beside a world point. The buttons stay hidden until Setup
 * stores the scale and spacing, records the origin, and switches both buttons to Camera.main.
 * Setup then scales the buttons, positions them, and reveals them. After that, Update repositions
 * them every frame. The buttons call cancelMove or endCharacterTurn on MenuManager's gmc.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Core;

public class floatingChoiceMenu : GameMenu {

    public Camera mainCam;
    public UIButton buttCancel;
    public UIButton buttAccept;

    public GameObject test1;
    public GameObject test2;

    private Vector3 popoutNum;
    private float scale;
    private float distMod;

    private Vector3 newPosCancel;
    private Vector3 newPosAccept;
    private Vector3 org;

	// Use this for initialization
    void Awake()
    {
        buttCancel.renderer.enabled = false;
        buttAccept.renderer.enabled = false;
    }
    public void Setup(float scale, float distMod)
    {
        this.scale = scale;
        this.distMod = distMod;
        org = transform.position;

        buttCancel.renderCamera = Camera.main;
        buttAccept.renderCamera = Camera.main;

        buttCancel.SetSize(buttCancel.width * scale, buttCancel.height * scale);
        buttAccept.SetSize(buttAccept.width * scale, buttAccept.height * scale);

        PositionElements();
        buttCancel.renderer.enabled = true;
        buttAccept.renderer.enabled = true;
    }
    private void PositionElements()
    {
        // Unit vector from the origin toward the camera; MoveTowards reaches it in one step
        // because it lies 1 unit away.
        Vector3 currentView = (mainCam.transform.position - org).normalized;
        test1.transform.forward = mainCam.transform.forward;
        test2.transform.forward = mainCam.transform.forward;

        newPosCancel = new Vector3(0, 0, 0);
        newPosAccept = new Vector3(0, 0, 0);

        //use this to turn around towards you
        newPosCancel = Vector3.MoveTowards(new Vector3(0, 0, 0), currentView, 100);
        newPosAccept = Vector3.MoveTowards(new Vector3(0, 0, 0), currentView, 100);

        //use this to move left and right
        newPosCancel = Vector3.MoveTowards(newPosCancel, new Vector3(-(scale * (107 + distMod)), 0, 0), 100);
        newPosAccept = Vector3.MoveTowards(newPosAccept, new Vector3(scale * (107 + distMod), 0, 0), 100);

        buttCancel.transform.localPosition = newPosCancel;
        buttAccept.transform.localPosition = newPosAccept;
    }

	// Update is called once per frame
	void Update () {
        PositionElements();
	}
    public void CancelPressed()
    {
        MenuManager.Instance.gmc.cancelMove();
    }
    public void AcceptPressed()
    {
        MenuManager.Instance.gmc.endCharacterTurn();
    }
}
