/*
 * Drives an orthographic map camera. Each frame, Update applies any screen shake, eases toward a
 * focus point set by SetFocus, and turns keyboard zoom keys and touch pan or pinch into a velocity
 * vector. It then moves the camera on x and z, changes orthographicSize by velocity.y, damps the
 * velocity, and calls ClampToMap when position or size changed. ClampToMap nudges the camera in
 * 2-unit steps toward the fixed map bounds, zeroing pan velocity and any pending focus. Other
 * scripts can pause input handling for a number of frames through skipUpdate and start shakes
 * through StartShake.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Core;

public class CameraScroll : MonoBehaviour
{
    /// <summary>
    /// Map bounds in world units: x spans -3755 to 85 and z spans -150 to 2650, with the right and
    /// bottom edges derived from mapW and mapH.
    /// </summary>
    private const int mapPosX = -3755;
    private const int mapPosZ = 2650;
    private const int mapW = 3840;
    private const int mapH = 2800;

    private bool holdMouseDown = false;
    private Vector3 mouseDownPos;
    private Vector3 mouseDownMove;
    /// <summary>
    /// Focus point for eased movement; the zero vector means no focus is pending, which is why
    /// Update and ClampToMap set it back to zero to cancel.
    /// </summary>
    public Vector3 targetPosition = new Vector3(0, 0, 0);
    private Quaternion origRot;
    private Vector3 origPos;
    private float distance;
    public int skipUpdate;
    private Vector3 myprevPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Per-frame deltas: x and z pan in world units, and y is added to orthographicSize.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    private Camera cam;

    /// <summary>
    /// Limits on orthographicSize; a smaller size shows less of the map, so minZoom is the closest
    /// zoom.
    /// </summary>
    private float maxZoom = 1200f;
    private float minZoom = 450f;
    private float myprevSize = 0f;
    public float dist = 10.0f;

    public Vector3 velocity_damping = new Vector3(1.0f, 1.0f, 1.0f);

    private float shakeLife = 0f;
    private int shakeIntensity = 0;
    private int shakeYMove = 0;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void Start()
    {
        // Phone quality lets the player zoom in further, down to a size of 160.
        if( statHold.RetinaQuality == statHold.Quality.PHONE ) {
            minZoom = 160;
        }
        origPos = transform.position;
        origRot = transform.rotation;
    }

    private float orthoHeight;
    private float orthoWidth;

    private bool arrowKeyDown = false;
    private bool arrowKeyUp = false;

    void Update()
    {
        // Flips the offset sign each frame, starting negative, so the camera jitters by intensity
        // units along its local y. This runs before the skip and menu checks, so shakes still play
        // while those return early.
        if (shakeLife > 0)
        {
            shakeLife -= Time.deltaTime;
            if (shakeYMove >= 0)
                shakeYMove = -shakeIntensity;
            else
                shakeYMove = shakeIntensity;

            gameObject.transform.Translate(new Vector3(0, shakeYMove, 0));
        }
  
        //make sure camera kicks in again properly after battle ends
        if (skipUpdate > 0)
        {
            skipUpdate--;
            return;
        }

        //normal camera usage
        if (targetPosition != new Vector3(0,0,0))
        {
            // Covers 5*deltaTime of the remaining distance per frame, about 8% at 60 frames per
            // second, so the approach slows near the target.
            transform.position = Vector3.Lerp(transform.position, targetPosition, 5*Time.deltaTime);
            // Arrival means x and z are each within one unit of the target. y is not compared
            // because SetFocus keeps the current height.
            if (Mathf.Abs(transform.position.x - targetPosition.x) < 1f &&
                Mathf.Abs(transform.position.z - targetPosition.z) < 1f)
            {
                velocity = Vector3.zero;
                targetPosition = new Vector3(0, 0, 0);
                ClampToMap();
            }
        }
        
        // This check comes after the focus step, so a focus move that is already running still
        // finishes while menus lock input.
        if (HexworldMenuManager.Instance.menuLocker == true)
            return;
        
        if (statHold.UI46_InputHitUI())
        {
            // Clears the drag state so a touch that lands on UI does not pan the map.
            mouseDownPos = Vector3.zero;
            mouseDownMove = Vector3.zero;
            holdMouseDown = false;
            return;
        }

        //handle camera pan zoom here

        //keyboard support
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Up arrow, plus/equals and keypad plus all set arrowKeyUp (zoom in); down arrow,
            // minus/underscore and keypad minus set arrowKeyDown (zoom out). Each flag stays set
            // until its matching key-up event.
            arrowKeyUp = true;
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            arrowKeyUp = false;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            arrowKeyDown = true;
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            arrowKeyDown = false;
        }
        if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.Equals))
        {
            arrowKeyUp = true;
        }
        else if (Input.GetKeyUp(KeyCode.Plus) || Input.GetKeyUp(KeyCode.Equals))
        {
            arrowKeyUp = false;
        }
        if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore))
        {
            arrowKeyDown = true;
        }
        else if (Input.GetKeyUp(KeyCode.Minus) || Input.GetKeyUp(KeyCode.Underscore))
        {
            arrowKeyDown = false;
        }
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            arrowKeyUp = true;
        }
        else if (Input.GetKeyUp(KeyCode.KeypadPlus))
        {
            arrowKeyUp = false;
        }
        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            arrowKeyDown = true;
        }
        else if (Input.GetKeyUp(KeyCode.KeypadMinus))
        {
            arrowKeyDown = false;
        }
        // Zoom input adds 80 units per second to velocity.y. The size keeps changing after release
        // for as long as the damping factor lets velocity.y persist.
        if (arrowKeyUp && cam.orthographicSize > minZoom)
        {
            velocity.y -= 80 * Time.deltaTime;
        }
        else if (arrowKeyDown && cam.orthographicSize < maxZoom)
        {
            velocity.y += 80 * Time.deltaTime;
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began && !IsOverUI())
            {
                holdMouseDown = true;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                holdMouseDown = false;
            }
            if (holdMouseDown)
            {
                Touch currentTouch;
                Vector2 avCurr = Vector2.zero;
                Vector2 avPrev = Vector2.zero;
                Vector2 dist = Vector2.zero;
                // Sums the touch positions now and one frame ago (position minus deltaPosition),
                // then divides to get the two centroids.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    currentTouch = Input.GetTouch(i);
                    avCurr += currentTouch.position;
                    avPrev += currentTouch.position - currentTouch.deltaPosition;
                }
                avCurr /= Input.touchCount;
                avPrev /= Input.touchCount;
                // dist.x becomes the mean distance of touches from the current centroid and dist.y
                // the same for the previous frame, giving the spread used for pinch zoom.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    currentTouch = Input.GetTouch(i);
                    dist.x += Mathf.Sqrt((avCurr.x - currentTouch.position.x) * (avCurr.x - currentTouch.position.x) +
                        (avCurr.y - currentTouch.position.y) * (avCurr.y - currentTouch.position.y));
                    dist.y += Mathf.Sqrt((avPrev.x - (currentTouch.position.x - currentTouch.deltaPosition.x)) * (avPrev.x - (currentTouch.position.x - currentTouch.deltaPosition.x)) +
                        (avPrev.y - (currentTouch.position.y - currentTouch.deltaPosition.y)) * (avPrev.y - (currentTouch.position.y - currentTouch.deltaPosition.y)));
                }
                dist /= Input.touchCount;
                // Touch replaces velocity rather than adding to it. Pan runs opposite to the
                // finger: a 10-pixel drag to the right gives velocity.x -20. Spread growing from
                // 100 to 110 gives velocity.y -20, which shrinks the size and zooms in. A single
                // touch has zero spread, so velocity.y becomes 0.
                velocity.x = (avPrev.x - avCurr.x) * 2;
                velocity.y = (dist.y - dist.x) * 2;
                velocity.z = (avPrev.y - avCurr.y) * 2;
            }
        }
        // Height stays fixed; only x and z change.
        transform.position = new Vector3(transform.position.x + velocity.x, transform.position.y,
                                      transform.position.z + velocity.z);
        cam.orthographicSize += velocity.y;

        //handle clamping positions
        if (cam.orthographicSize < minZoom)
            cam.orthographicSize = minZoom;
        else if (cam.orthographicSize > maxZoom)
            cam.orthographicSize = maxZoom;
        // Factors below 1 make motion decay each frame. With the default of 1, velocity persists
        // until touch overwrites it or ClampToMap zeroes a pan axis.
        velocity.x *= velocity_damping.x;
        velocity.y *= velocity_damping.y;
        velocity.z *= velocity_damping.z;
        
        // Clamping runs only when the camera moved or resized, so the loops in ClampToMap are
        // skipped on still frames.
        if (myprevPos != transform.position || myprevSize != cam.orthographicSize)
        {
            ClampToMap();
        }
        myprevSize = cam.orthographicSize;
        myprevPos = transform.position;
        
    }
    public void StartShake(float lifetime, int intensity)
    {
        shakeLife = lifetime;
        shakeIntensity = intensity;
    }

    public void ClampToMap()
    {
        // Half extents of the view: size 450 at aspect 16/9 gives height 900 and width 1600, so
        // posX is 800 and posY is 450. The camera x must then lie within -2955 to -715 and z
        // within 300 to 2200.
        orthoHeight = 2 * cam.orthographicSize;
        orthoWidth = orthoHeight * cam.aspect;
        int posX = (int)(orthoWidth / 2);
        int posY = (int)(orthoHeight / 2);
        // Each loop steps 2 units along the camera's own axes until its edge test passes,
        // cancelling pan velocity on that axis and any focus target. The z tests are corrected by
        // translating along the camera's local y.
        while (cam.transform.localPosition.x - posX < mapPosX)
        {
            velocity.x = 0;
            targetPosition = new Vector3(0, 0, 0);
            cam.transform.Translate(new Vector3(2, 0, 0));
        }
        while (cam.transform.localPosition.x + posX > mapPosX + mapW)
        {
            velocity.x = 0;
            targetPosition = new Vector3(0, 0, 0);
            cam.transform.Translate(new Vector3(-2, 0, 0));
        }
        while (cam.transform.localPosition.z + posY > mapPosZ)
        {
            velocity.z = 0;
            targetPosition = new Vector3(0, 0, 0);
            cam.transform.Translate(new Vector3(0, -2, 0));
        }
        while (cam.transform.localPosition.z - posY < mapPosZ - mapH)
        {
            velocity.z = -0;
            targetPosition = new Vector3(0, 0, 0);
            cam.transform.Translate(new Vector3(0, 2, 0));
        }
    }

    public void SetFocus(Vector3 pos)
    {
        // Keeps the current height so the arrival test in Update needs only x and z; z is offset
        // by half a unit.
        targetPosition = new Vector3(pos.x, transform.position.y, pos.z + .5f);
    }

    bool IsOverUI()
    {
        if (HexworldMenuManager.Instance.uim.DidAnyPointerHitUI())
        {
            return true;
        }
        return false;
    }

    public float ClampAngle(float angle, float min, float max)
    {
        // Wraps once into the -360 to 360 range, then clamps: -400 becomes -40 before the clamp to
        // min and max.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
    public void ResetCam()
    {
        // Restores the pose saved in Start; orthographicSize is left as it is.
        transform.position = origPos;
        transform.rotation = origRot;
    }
}
