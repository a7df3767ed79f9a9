using UnityEngine;

/// <summary>
/// Reads the screen aspect once at start and then tells every child sprite to refresh its camera.
/// </summary>
public class TestREz : MonoBehaviour
{
    //Device aspect ratio is width / height.

    // How close to the opening aspect ratio must the
    // device be for us to report that it's "opening"?
    private const float NORMAL_ASPECT = 4.0f / 3.0f;
    private const float COMPUTER_WIDE_ASPECT = 16 / 10.0f;

    private const float EPSILON = 0.01f; // Feel free to make this smaller


    public PackedSprite anObj;

    public Camera UICam;

    void Start()
    {
        // Cast before dividing so the ratio is not truncated to an integer, e.g. 1024/768 gives
        // 1.333, not 1.
        float ourAspect =  ((float) Screen.width / Screen.height);
        
        if (Mathf.Abs(ourAspect - NORMAL_ASPECT) < EPSILON)
        {

        }
        else if (Mathf.Abs(ourAspect - COMPUTER_WIDE_ASPECT) < EPSILON)
        {
        
        }

		/*Call "UpdateCamera" on the BroadcastMessage to update ALL sprite cameras cause turns out
		  Packed Sprites don't like changing aspect ratios if you don't run around alerting all them to their cameras. */
        BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
    }

}
