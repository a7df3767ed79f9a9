/*
 * On Awake, picks one of two Resources paths from the quality setting in statHold, loads that
 * prefab and instantiates it as a child of this object. The child keeps the position, rotation and
 * scale it had when instantiated, but these are reapplied as local values relative to this object.
 * A null or empty path, or a failed load, creates nothing and raises no error.
 */
using UnityEngine;

public class MapQualitySelector : MonoBehaviour {

    public string m_RetinaMap_Path = "maps/map_retina";

    public string m_NonRetinaMap_path = "maps/map_non_retina";

	void Awake () {
        // NON_RETINA and both PHONE values choose the non-retina map; RETINA and any other value
        // fall through to the retina map.
        switch ( statHold.RetinaQuality )
        {
            case statHold.Quality.NON_RETINA:
            case statHold.Quality.PHONE:
            case statHold.Quality.PHONE_NON_RETINA:
                InitializePrefab( m_NonRetinaMap_path );
                break;
            case statHold.Quality.RETINA:
            default:
                InitializePrefab( m_RetinaMap_Path );
                break;
        }
	}

    private void InitializePrefab( string path )
    {
        if( path != null && path.Length > 0 )
        {
            GameObject prefab = Resources.Load( path ) as GameObject;
            if( prefab != null )
            {
                GameObject instance = Instantiate( prefab ) as GameObject;
                if( instance != null )
                {
                    Vector3 oldPos = instance.transform.position;
                    Quaternion oldRot = instance.transform.rotation;
                    Vector3 oldScale = instance.transform.localScale;

                    // Assigning parent keeps the world pose, so the saved values are written back
                    // as local ones below; for example, a prefab at (1,0,0) ends up one unit along
                    // this object's own x axis.
                    instance.transform.parent = this.transform;

                    instance.transform.localPosition = oldPos;
                    instance.transform.localRotation = oldRot;
                    instance.transform.localScale = oldScale;
                }
            }
        }
    }
}
