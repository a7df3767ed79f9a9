/*
 * Turns FingerGestures events into battle camera control and map clicks. Gestures move ease
 * transforms taken from CameraController for pan, zoom, yaw and pitch, not the camera itself.
 * setupEasing must run before gestures arrive, because twist rotation uses camRotationEase without
 * re-fetching it. Taps, double taps and long presses raycast from the main camera. Hits under the
 * map container are converted to container space and go to the game manager. A drag on the map can
 * start tile selection instead of panning, and CustomMapEventManager hears when pinch, rotate and
 * drag gestures end.
 */
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using common;
using UnityEngine;
using Battle.CustomMapEvents;
using taldavio.Battle;

namespace taldavio.Battle.Input
{
	public class InputHandler : IInputHandler
	{
		/// <summary>
		/// Limits, in world units, on the distance between the zoom ease and camController.t that
		/// onPinchMove enforces after each step.
		/// </summary>
		public const float MAX_ZOOM = 60;
		public const float MIN_ZOOM = 6;
		
		private bool arrowDownUp;
		private bool arrowUpUp;
	
		/// <summary>
		/// Guards enable and disable so each only changes the event subscriptions when the state
		/// actually flips.
		/// </summary>
		private bool enabled;
		private GameObject dragObj;
		private GameObject rotateObj;
		
		public Camera mainCam;
		public Camera uiCam;
		public GameObject camContainer;
		private Vector3 panChange;
		
		private CameraController camController;
		/// <summary>
		/// Handles returned by CameraController's reset methods. Pan, pinch and drag-rotate
		/// re-fetch theirs at gesture start.
		/// </summary>
		private Transform panEase;
		private Transform zoomEase;
		private Transform camRotationEase;
		private Transform camPivotRotationEase;
		/// <summary>
		/// Set once a pinch leaves the zoom ease's local z band of -25 to -15. It stays set, so
		/// every later pinch end reports to CustomMapEventManager.
		/// </summary>
		private bool allowCustomZoomEnd;
		/// <summary>
		/// allowCustomRotateEnd and zoomEndTime are set together at a reported pinch end. A later
		/// drag-rotate end reports only if more than a second has passed since then.
		/// </summary>
		private bool allowCustomRotateEnd;
		private float zoomEndTime;
		
		/// <summary>
		/// Chosen from modifier keys at drag begin and reset at drag end, so move and end go to the
		/// same handlers that began the drag.
		/// </summary>
		private int dragMode;
	    const int DRAG_MODE_NONE = 0;
		const int DRAG_MODE_ROTATE = 1;
		const int DRAG_MODE_PAN = 2;
		
		/// <summary>
		/// Subscribes to gestures at once and registers itself in BattleHelper.inputHandler. The
		/// ease transforms are not fetched here.
		/// </summary>
		public InputHandler (Camera mainCam, CameraController camContainer)
		{
			enable ();
			
			BattleHelper.inputHandler = this;
			
			this.mainCam = mainCam;
			this.camContainer = camContainer.gameObject;
			// Aims the main camera at the controller's transform.
			mainCam.transform.LookAt (camContainer.transform);

			camController = camContainer;
		}
		
		public void setupEasing ()
		{
			panEase = camController.resetPanEase();
			zoomEase = camController.resetZoomEase();
			camRotationEase = camController.resetCamRotationEase();
			camPivotRotationEase = camController.resetCamPivotRotationEase();
		}

		public void enable ()
		{
			// Adding the same delegates twice would run every handler twice per gesture, so a
			// repeated call returns here.
			if (enabled) {
				return;
			}
			enabled = true;

			FingerGestures.OnTap += onTap;
			
			FingerGestures.OnDragBegin += onDragBegin;
			FingerGestures.OnDragMove += onDragMove;
			FingerGestures.OnDragEnd += onDragEnd;
			
			FingerGestures.OnPinchBegin += onPinchBegin;
			FingerGestures.OnPinchMove += onPinchMove;
			FingerGestures.OnPinchEnd += onPinchEnd;
			
			FingerGestures.OnFingerDown += onFingerDown;

			FingerGestures.OnTwoFingerDragBegin += onTwoFingerDragBegin;
			FingerGestures.OnTwoFingerDragMove += onTwoFingerDragMove;
			FingerGestures.OnTwoFingerDragEnd += onTwoFingerDragEnd;
			
			FingerGestures.OnLongPress += onLongPress;
			FingerGestures.OnDoubleTap += onDoubleTap;

			FingerGestures.OnRotationBegin += this.FingerGestures_OnRotationBegin;
			FingerGestures.OnRotationMove += this.FingerGestures_OnRotationMove;
			FingerGestures.OnRotationEnd += this.FingerGestures_OnRotationEnd;
		}

		public void disable ()
		{
			if (!enabled) {
				return;
			}
			enabled = false;

			FingerGestures.OnTap -= this.onTap;
			
			FingerGestures.OnDragBegin -= this.onDragBegin;
			FingerGestures.OnDragMove -= this.onDragMove;
			FingerGestures.OnDragEnd -= this.onDragEnd;
			
			FingerGestures.OnPinchBegin -= this.onPinchBegin;
			FingerGestures.OnPinchMove -= this.onPinchMove;
			FingerGestures.OnPinchEnd -= this.onPinchEnd;
			
			
			FingerGestures.OnTwoFingerDragBegin -= this.onTwoFingerDragBegin;
			FingerGestures.OnTwoFingerDragMove -= this.onTwoFingerDragMove;
			FingerGestures.OnTwoFingerDragEnd -= this.onTwoFingerDragEnd;
			
			FingerGestures.OnLongPress -= this.onLongPress;
			FingerGestures.OnDoubleTap -= this.onDoubleTap;
			
			FingerGestures.OnRotationBegin -= this.FingerGestures_OnRotationBegin;
			FingerGestures.OnRotationMove -= this.FingerGestures_OnRotationMove;
			FingerGestures.OnRotationEnd -= this.FingerGestures_OnRotationEnd;
		}

		/// <summary>
		/// Pushes the zoom ease along its own forward axis, then pulls its distance to
		/// camController.t back into MIN_ZOOM..MAX_ZOOM.
		/// </summary>
		private void onPinchMove (Vector2 fingerPos1, Vector2 fingerPos2, float delta)
		{
			if (MenuManager.Instance.uim.DidAnyPointerHitUI ()) {
				return;
			}
			
			// A pinch delta of 100 moves the ease 9 units.
			zoomEase.transform.position += zoomEase.transform.forward * delta * .09f;

			float zoomDistance = Vector3.Distance (zoomEase.transform.position, camController.t.position);
			Vector3 d = zoomEase.transform.TransformDirection (Vector3.forward);
			Vector3 d2 = camController.t.position - zoomEase.transform.position;

			// A negative dot product means the ease has passed camController.t. Moving back by
			// MIN_ZOOM plus the overshoot leaves it MIN_ZOOM short of the target: an overshoot of
			// 2 moves it back 8.
			if (Vector3.Dot (d, d2) < 0) {
				zoomEase.transform.position -= zoomEase.transform.forward * (MIN_ZOOM + zoomDistance);
			} else if (zoomDistance < MIN_ZOOM) {
				zoomEase.transform.position -= zoomEase.transform.forward * (MIN_ZOOM - zoomDistance);
			} else if (zoomDistance > MAX_ZOOM) {
				zoomEase.transform.position += zoomEase.transform.forward * (zoomDistance - MAX_ZOOM);
			}
			
			// A local z outside -25..-15 marks the pinch as one to report at pinch end.
			if (zoomEase.localPosition.z > -15 || zoomEase.localPosition.z < -25) {
				allowCustomZoomEnd = true;
			}
		}

		private void onPinchBegin (Vector2 fingerPos1, Vector2 fingerPos2)
		{
			zoomEase = camController.resetZoomEase();
		}

		private void onPinchEnd (Vector2 fingerPos1, Vector2 fingerPos2)
		{
			// The pinch end time is kept so onRotateCamEnd can skip rotate ends that come within a
			// second.
			if (allowCustomZoomEnd) {
				CustomMapEventManager.pinchEnd();
				zoomEndTime = Time.time;
				allowCustomRotateEnd = true; //since zoomend fired, so should rotate end, but need to track it
			}
		}

		private void onRotateCamBegin (Vector2 fingerPos, Vector2 startPos)
		{
			// Drag-rotate starts only when custom map events allow it and the finger ray hits a
			// collider. rotateObj then serves as the flag onRotateCamMove checks.
			if (!CustomMapEventManager.allowCameraRotation ()) {
				return;
			}
			var hitObjAndPoint = pickObject (fingerPos);
			if (hitObjAndPoint == null) {
				rotateObj = null;
				return;
			}
			var objHit = hitObjAndPoint.objHit;
			if (!objHit) {
				rotateObj = null;
				return;
			}

			rotateObj = objHit;
			camRotationEase = camController.resetCamRotationEase();
			camPivotRotationEase = camController.resetCamPivotRotationEase();
			// Stops any iTween on the main camera before the ease transforms take over.
			iTween.Stop (Camera.main.gameObject);
		}


		private void onRotateCamMove (Vector2 fingerPos, Vector2 delta)
		{
			if (MenuManager.Instance.uim.DidAnyPointerHitUI ()) {
				return;
			}
			if (rotateObj == null) {
				return;
			} 
			// Drag pixels scale with screen height. On a 1000-pixel screen scaleVar is 5, so a
			// 50-pixel vertical drag changes pitch by 10 degrees.
			float scaleVar = Screen.height / 200f;
			// Pitch is read from the pivot ease and yaw from the rotation ease, so the two axes
			// live on separate transforms.
			float angleX = camPivotRotationEase.eulerAngles.x - delta.y / scaleVar;
			float angleY = camRotationEase.eulerAngles.y + delta.x / scaleVar;
			
			// Pitch is clamped to 15..80 degrees; for example 90 becomes 80.
			if (angleX < 15) {
				angleX = 15;
			}
			if (angleX > 80) {
				angleX = 80;
			}
			
			// Yaw is written in world space and pitch in the pivot's local space, with every other
			// axis set to zero.
			camRotationEase.eulerAngles = new Vector3 (0, angleY, 0);
			camPivotRotationEase.localEulerAngles = new Vector3 (angleX, 0, 0);
		}
		
		private void onRotateCamEnd(Vector2 fingerPos)
		{
			if (allowCustomRotateEnd && (Time.time - zoomEndTime) > 1) {
				CustomMapEventManager.rotateEnd ();
			}	
			// Clearing rotateObj makes any further move events return early.
			rotateObj = null;
		}
		
		private void FingerGestures_OnRotationBegin (Vector2 fingerPos1, Vector2 fingerPos2)
		{
			//nothing
		}

		private void FingerGestures_OnRotationMove (Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
		{
			// The twist angle is doubled: a 10-degree twist turns yaw by 20 degrees.
			float angle = camRotationEase.eulerAngles.y + rotationAngleDelta * 2;
			camRotationEase.eulerAngles = new Vector3 (0, angle, 0);
		}

		private void FingerGestures_OnRotationEnd (Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle)
		{
			// Reports every twist end, without the pinch checks that drag-rotate applies.
			CustomMapEventManager.rotateEnd ();
		}
		
		private void onDragBegin (Vector2 fingerPos, Vector2 startPos)
		{
			// Modifier keys held at drag start fix the mode for the whole drag. Left Shift sends
			// it to the drag-rotate handlers; no modifier pans.
			if (UnityEngine.Input.GetKey (KeyCode.LeftShift)) {
				Debug.Log("left shift down");
				dragMode = DRAG_MODE_ROTATE;
			} else if (UnityEngine.Input.GetKey(KeyCode.LeftControl)) {
				Debug.Log("left ctrl down");
				dragMode = DRAG_MODE_PAN;
			}else {
				dragMode = DRAG_MODE_NONE;
			}
			switch (dragMode) {
			case DRAG_MODE_NONE:
				onPanBegin(fingerPos, startPos);
				break;
			case DRAG_MODE_ROTATE:
				onTwoFingerDragBegin(fingerPos, startPos);
				break;
			case DRAG_MODE_PAN:
				break;
			}
		}

		private void onDragMove (Vector2 fingerPos, Vector2 delta)
		{
			switch (dragMode) {
			case DRAG_MODE_NONE:
				onPanMove(fingerPos, delta);
				break;
			case DRAG_MODE_ROTATE:
				onTwoFingerDragMove(fingerPos, delta);
				break;
			case DRAG_MODE_PAN:
				break;
			}
		}

		private void onDragEnd (Vector2 fingerPos)
		{
			switch (dragMode) {
			case DRAG_MODE_NONE:
				onPanEnd(fingerPos);
				// Only plain drags report dragEnd to CustomMapEventManager.
				CustomMapEventManager.dragEnd();
				break;
			case DRAG_MODE_ROTATE:
				onTwoFingerDragEnd(fingerPos);
				break;
			case DRAG_MODE_PAN:
				break;
			}
			dragMode = DRAG_MODE_NONE;
		}

		private void onTwoFingerDragBegin (Vector2 fingerPos, Vector2 startPos)
		{
			onRotateCamBegin (fingerPos, startPos);
		}

		private void onTwoFingerDragMove (Vector2 fingerPos, Vector2 delta)
		{
			onRotateCamMove (fingerPos, delta);
		}
		
		private void onTwoFingerDragEnd (Vector2 fingerPos)
		{
			onRotateCamEnd(fingerPos);
		}

		private void onPanBegin (Vector2 fingerPos, Vector2 startPos)
		{
			// CustomMapEventManager.dragStart can veto the pan, which leaves dragObj as it was.
			if (!CustomMapEventManager.dragStart ()) {
				return;
			}
			
			// The mask covers every layer but 18, so colliders on layer 18 never block the pick.
			int layerMask = 1 << 18;
			layerMask = ~layerMask;
			var hitObjAndPoint = pickObjectWithLayer (fingerPos, layerMask);
			if (hitObjAndPoint == null) {
				dragObj = null;
				return;
			}
			var objHit = hitObjAndPoint.objHit;
			if (!objHit) {
				dragObj = null;
				return;
			}
			
			var mapContainer = BattleHelper.mapManager.getMapContainerGameObject().transform;
			// A press that the movement manager takes as the start of a tile drag-selection
			// returns before dragObj is set. The pan then stays off, and the selection branch of
			// onPanMove handles the drag.
			if (objHit.transform.IsChildOf (mapContainer)) {
				var pointHitInContainerSpace = mapContainer.InverseTransformPoint (hitObjAndPoint.worldPointHit);
				if (BattleHelper.movementManager.isTileDragSelectionStarting (objHit, pointHitInContainerSpace)) {
					//we don't actually want to start the pan cam there
					return;
				}
			}

			// dragObj marks an active pan. The pan ease is re-fetched and any camera tween
			// stopped.
			dragObj = objHit;
			panEase = camController.resetPanEase ();
			iTween.Stop (Camera.main.gameObject);
		}


		private void onPanMove (Vector2 fingerPos, Vector2 delta)
		{
			// While a tile selection runs, drag moves go to the movement manager instead of
			// panning. They pick only layer 8, which is mask 256.
			if (BattleHelper.movementManager.isTileSelectionInProgress ()) {
				var hitObjAndPoint2 = pickObjectWithLayer (fingerPos, 256);
				if (hitObjAndPoint2 == null || hitObjAndPoint2.objHit == null) {
					return;
				}
			
				var objHit2 = hitObjAndPoint2.objHit;
				var mapContainer2 = BattleHelper.mapManager.getMapContainerGameObject().transform;
				if (objHit2.transform.IsChildOf (mapContainer2)) {
					var pointHitInContainerSpace = mapContainer2.InverseTransformPoint (hitObjAndPoint2.worldPointHit);
					BattleHelper.movementManager.tileSelectionDraging (pointHitInContainerSpace, objHit2);
				}
				return;
			}
			
			if (MenuManager.Instance.uim.DidAnyPointerHitUI ()) {
				return;
			}
			
			if (dragObj == null) {
				return;
			}
			
			// The screen delta is negated and divided by the mapMoveXVal and mapMoveYVal settings.
			// Screen y maps to z. With a setting of 20, a 40-pixel rightward drag gives -2 on x,
			// applied in the pan ease's local space by Translate.
			panChange = new Vector3 (-delta.x / (int)common.Settings.gameSettings["mapMoveXVal"], 0, -delta.y / (int)common.Settings.gameSettings["mapMoveYVal"]);
			
			
			panEase.Translate (panChange);
			
			// The pan ease's world x is clamped to the border's x range and its world z to the
			// border's y range. For example, x 105 with xMax 100 becomes 100.
			if (panEase.position.x < BattleHelper.mapManager.getBorder().xMin) {
				panEase.position = new Vector3 (BattleHelper.mapManager.getBorder().xMin, panEase.position.y, panEase.position.z);
			} else if (panEase.position.x > BattleHelper.mapManager.getBorder().xMax) {
				panEase.position = new Vector3 (BattleHelper.mapManager.getBorder().xMax, panEase.position.y, panEase.position.z);
			}
			if (panEase.position.z < BattleHelper.mapManager.getBorder().yMin) {
				panEase.position = new Vector3 (panEase.position.x, panEase.position.y, BattleHelper.mapManager.getBorder().yMin);
			} else if (panEase.position.z > BattleHelper.mapManager.getBorder().yMax) {
				panEase.position = new Vector3 (panEase.position.x, panEase.position.y, BattleHelper.mapManager.getBorder().yMax);
			}
		}

		public void Update ()
		{	
		}

		private void onPanEnd (Vector2 fingerPos)
		{
			// Ends a running tile selection at the release point, again picking only layer 8.
			if (BattleHelper.movementManager.isTileSelectionInProgress ()) {
				var hitObjAndPoint2 = pickObjectWithLayer (fingerPos, 256);
				if (hitObjAndPoint2 == null || hitObjAndPoint2.objHit == null) {
					return;
				}
			
				var objHit2 = hitObjAndPoint2.objHit;
				var mapContainer2 = BattleHelper.mapManager.getMapContainerGameObject().transform;
				if (objHit2.transform.IsChildOf (mapContainer2)) {
					var pointHitInContainerSpace = mapContainer2.InverseTransformPoint (hitObjAndPoint2.worldPointHit);
					BattleHelper.movementManager.tileSelectionDragEnd (pointHitInContainerSpace);
				}
			}
			
			dragObj = null;
		}

		private void onFingerDown (int finger, Vector2 fingerPos)
		{
		}

		private void onTap (Vector2 fingerPos)
		{
			// A tap passes three filters: the UI manager's pointer check, then any hit from a
			// UICamera raycast, then a main-camera pick that ignores layer 18.
			if (MenuManager.Instance.uim.DidAnyPointerHitUI ()) {
				D.LogWarning("returning on UI hit");
				return;
			}

			// UICamera is found by name on the first tap and kept for later taps.
			if (uiCam == null) {
				uiCam = GameObject.Find ("UICamera").camera;
			}

			// let's see if we hit a UI element that is set to 'enabled'
			RaycastHit hit;
			Vector3 checkPos = new Vector3 (fingerPos.x, fingerPos.y, 0);
			Ray ray = uiCam.ScreenPointToRay (checkPos);
			if (Physics.Raycast (ray, out hit)) {
				return;
			}

			int i = 1 << 18;
			i = ~i;
			var hitObjAndPoint = pickObjectWithLayer (fingerPos, i);
			if (hitObjAndPoint == null || hitObjAndPoint.objHit == null) {
				return;
			}

			var objHit = hitObjAndPoint.objHit;
			var mapContainer = BattleHelper.mapManager.getMapContainerGameObject().transform;
			if (objHit.transform.IsChildOf (mapContainer)) {
				var pointHitInContainerSpace = mapContainer.InverseTransformPoint (hitObjAndPoint.worldPointHit);
				// Only hits under the map container reach the game manager.
				BattleHelper.gameManager.mapContainerChildClicked (objHit, pointHitInContainerSpace);
			}
		}

		private void onDoubleTap (Vector2 fingerPos)
		{
			if (MenuManager.Instance.uim.DidAnyPointerHitUI ()) {
				return;
			}

			// Handled the same as a long press, using a pick with no layer mask.
			var hitObjAndPoint = pickObject (fingerPos);
			if (hitObjAndPoint == null || hitObjAndPoint.objHit == null) {
				return;
			}
			var objHit = hitObjAndPoint.objHit;
			var mapContainer = BattleHelper.mapManager.getMapContainerGameObject().transform;
			if (objHit.transform.IsChildOf (mapContainer)) {
				var pointHitInContainerSpace = mapContainer.InverseTransformPoint (hitObjAndPoint.worldPointHit);
				BattleHelper.gameManager.mapContainerLongPress (objHit, pointHitInContainerSpace);
			}
		}

		private void onLongPress (Vector2 fingerPos)
		{
			if (MenuManager.Instance.uim.DidAnyPointerHitUI ()) {
				return;
			}

			var hitObjAndPoint = pickObject (fingerPos);
			if (hitObjAndPoint == null || hitObjAndPoint.objHit == null) {
				return;
			}
			var objHit = hitObjAndPoint.objHit;
			var mapContainer = BattleHelper.mapManager.getMapContainerGameObject().transform;
			if (objHit.transform.IsChildOf (mapContainer)) {
				var pointHitInContainerSpace = mapContainer.InverseTransformPoint (hitObjAndPoint.worldPointHit);
				BattleHelper.gameManager.mapContainerLongPress (objHit, pointHitInContainerSpace);
			}
		}

		private HitObjectAndWorldPoint pickObjectWithLayer (Vector2 screenPos, int layermask)
		{
			// Raycasts up to 1000 units against the given mask. Returns null on a miss, otherwise
			// the hit point and the collider's GameObject.
			var ray = Camera.main.ScreenPointToRay (screenPos);
			RaycastHit hit;

			if (Physics.Raycast (ray, out hit, 1000, layermask)) {
				return new HitObjectAndWorldPoint (hit.point, hit.collider.gameObject);
			}
			return null;
		}
		
		
		private HitObjectAndWorldPoint pickObject (Vector2 screenPos)
		{
			var ray = Camera.main.ScreenPointToRay (screenPos);
			RaycastHit hit;

			// Uses Physics.Raycast's default distance and layer mask.
			if (Physics.Raycast (ray, out hit)) {
				return new HitObjectAndWorldPoint (hit.point, hit.collider.gameObject);
			}
			return null;
		}


		/// <summary>
		/// Pairs a raycast's world hit point with the hit collider's GameObject.
		/// </summary>
		private class HitObjectAndWorldPoint
		{
			public Vector3 worldPointHit;
			public GameObject objHit;


			public HitObjectAndWorldPoint (Vector3 worldPointHit, GameObject objHit)
			{
				this.worldPointHit = worldPointHit;
				this.objHit = objHit;
			}
		}
		
	}
}
