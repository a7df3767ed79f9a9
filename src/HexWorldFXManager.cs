/*
 * Spawns particle-effect prefabs from the Resources HexFX folder at given world positions, through
 * a lazily created singleton. The building, fuse and promotion effects register the first
 * ParticleSystem in the spawned object or its children in the static activeFX list. The conquer
 * effect instead shakes the main camera through its CameraScroll.
 */
using System.Collections.Generic;
using UnityEngine;


public class HexWorldFXManager
{
    public HexWorldFXManager()
    {
    }

    private static HexWorldFXManager instance = null;

    /// <summary>
    /// Static, so it outlives ResetInstance, which clears only the singleton reference; entries are
    /// only ever added here.
    /// </summary>
    public static List<ParticleSystem> activeFX = new List<ParticleSystem>();

    public static HexWorldFXManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HexWorldFXManager();
            }

            return instance;
        }
    }

    void HexConqureFXFinished() 
    {
        
    }

    public void CreateBuildingDoneFX(Vector3 pos)
    {
        // Resources.Load gives null when no prefab exists at this path, and Instantiate then
        // throws, so each path must name a prefab under a Resources folder.
        GameObject fuse = (GameObject)GameObject.Instantiate(Resources.Load("HexFX/hexBuildingFinish") as GameObject);
        fuse.transform.position = pos;
        activeFX.Add(fuse.GetComponentInChildren<ParticleSystem>());
    }
    public void CreateHexConquredFX(Vector3 pos)
    {

        GameObject fuse = (GameObject)GameObject.Instantiate(Resources.Load("HexFX/Hexmissioncompletedeffect") as GameObject);
        fuse.transform.position = pos;
        // Requires a CameraScroll on the main camera or one of its children; the result of
        // GetComponentInChildren is used unchecked.
        Camera.main.GetComponentInChildren<CameraScroll>().StartShake(0.3f, 12);

    }

    public void CreateFuseFX(Vector3 pos)
    {
        GameObject fuse = (GameObject)GameObject.Instantiate(Resources.Load("HexFX/fusefx") as GameObject);
        fuse.transform.position = pos;
        activeFX.Add(fuse.GetComponentInChildren<ParticleSystem>());
    }
    public void CreatePromotionFX(Vector3 pos)
    {
        GameObject fuse = (GameObject)GameObject.Instantiate(Resources.Load("HexFX/promotefx") as GameObject);
        fuse.transform.position = pos;
        activeFX.Add(fuse.GetComponentInChildren<ParticleSystem>());
    }
    
    public static bool CanReset()
    {
        return instance != null;
    }

    /// <summary>
    /// The next Instance access builds a fresh manager.
    /// </summary>
    public void ResetInstance()
    {

        instance = null;
    }
}
