// Stands in for FingerGestures (the touch gesture library): the global gesture events InputHandler listens to.
// There is no touch screen here; a gesture happens when the Player or a test plays one through the
// Simulate... methods, which raise the events in the order the library would.
using UnityEngine;

public class FingerGestures
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void GestureEventHandler(Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate void RotationBeginEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void RotationMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta);
	public delegate void RotationEndEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle);

	public static event FingerDownEventHandler OnFingerDown;
	public static event GestureEventHandler OnTap;
	public static event GestureEventHandler OnDoubleTap;
	public static event GestureEventHandler OnLongPress;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event DragBeginEventHandler OnTwoFingerDragBegin;
	public static event DragMoveEventHandler OnTwoFingerDragMove;
	public static event DragEndEventHandler OnTwoFingerDragEnd;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;
	public static event RotationBeginEventHandler OnRotationBegin;
	public static event RotationMoveEventHandler OnRotationMove;
	public static event RotationEndEventHandler OnRotationEnd;

	/// <summary>One finger down and up at pos: finger down, then tap.</summary>
	public static void SimulateTap(Vector2 pos)
	{
		if (OnFingerDown != null) OnFingerDown(0, pos);
		if (OnTap != null) OnTap(pos);
	}

	/// <summary>A one-finger drag from start to end in one move step.</summary>
	public static void SimulateDrag(Vector2 start, Vector2 end)
	{
		if (OnFingerDown != null) OnFingerDown(0, start);
		if (OnDragBegin != null) OnDragBegin(start, start);
		if (OnDragMove != null) OnDragMove(end, end - start);
		if (OnDragEnd != null) OnDragEnd(end);
	}

	/// <summary>Two fingers moving apart (delta above 0) or together (below 0) by delta pixels.</summary>
	public static void SimulatePinch(Vector2 pos1, Vector2 pos2, float delta)
	{
		if (OnPinchBegin != null) OnPinchBegin(pos1, pos2);
		if (OnPinchMove != null) OnPinchMove(pos1, pos2, delta);
		if (OnPinchEnd != null) OnPinchEnd(pos1, pos2);
	}

	/// <summary>Two fingers turning by angle degrees.</summary>
	public static void SimulateRotation(Vector2 pos1, Vector2 pos2, float angle)
	{
		if (OnRotationBegin != null) OnRotationBegin(pos1, pos2);
		if (OnRotationMove != null) OnRotationMove(pos1, pos2, angle);
		if (OnRotationEnd != null) OnRotationEnd(pos1, pos2, angle);
	}
}
