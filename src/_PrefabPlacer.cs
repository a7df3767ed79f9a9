using System;
using System.Reflection;
using taldavio.Local;
using UnityEngine;

/// <summary>
/// This script is used to instantiate a prefab, and update any references on a script to that prefab after it it instantiated.
/// The original use for this was when I instantiate game shop items, I needed to tell the GameShopAction script where
/// the animation button reference is. This is necessary because the cach shop cannot have pre-wired references to prefab
/// instances since the whole game shop item is a prefab AND its instances are dynamically instantiated.
/// 
/// TO INTEGRATE: Make sure that the script that is to use this is in its own GameObject. Do not share the same GameObject.
/// 
/// TO USE: This script must be the first script to start on the same GameObject as the one that's script with need updating.
/// To do this, simply move the script up in the Inspector GUI as the first of the list of components. If they are the same type
/// of script, use the menubar arrow in the upper right corner of the script to move it up in the inspector GUI list.
/// The index MUST BE 0.
/// 
/// ReferenceLinks is an array of records that houses the type of script that will be updated, and the variable name that
/// will be updated. The target script can be either preset in Unity beforehand, or it can be instantiated during the life
/// of this scene.
/// </summary>
public class PrefabPlacer : MonoBehaviour
{
    /// <summary>
    /// Prefab that is spawned as a child of this object when it wakes.
    /// </summary>
    public GameObject DesiredPrefab;
    public PrefabPlacerRecord[] ReferenceLinks;

    private GameObject temp;
    private GameObject spawned_DesiredPrefab;

    private Vector3 tl;
    private Vector3 br;

    /// <summary>
    /// Spawning in Awake lets the reference fields be filled before other scripts on the target run
    /// Start.
    /// </summary>
    void Awake()
    {
        SpawnMyPrefab();
    }

    /// <summary>
    /// Can be called again. The prefab is only spawned once, but the reference links are set up
    /// again on every call.
    /// </summary>
    public void SpawnMyPrefab()
    {
        //we still want to make sure that all of the records are set properly even if the prefab already exists
        if (spawned_DesiredPrefab == null)
        {
            spawned_DesiredPrefab = Instantiate(DesiredPrefab, transform.position, Quaternion.identity) as GameObject;
            // The spawned instance is reparented and its local transform reset, so it sits at this
            // object's origin with no rotation and unit scale whatever the parent's scale.
            spawned_DesiredPrefab.transform.parent = transform;
            spawned_DesiredPrefab.transform.localPosition = Vector3.zero;
            spawned_DesiredPrefab.transform.localRotation = Quaternion.identity;
            spawned_DesiredPrefab.transform.localScale = Vector3.one;
        }

        //Loop through all of the PrefabPlacer records and link up the references to the prefab
        if (spawned_DesiredPrefab != null && ReferenceLinks != null)
        {
            // Each record is handled on its own; a failure only logs a warning and the loop moves
            // on to the next record.
            foreach (PrefabPlacerRecord record in ReferenceLinks)
            {
                //First make sure that the gameObject is assigned
                if (record.Target != null)
                {
                    //Targeted script must have a script name - even if its null or empty
                    Type targetScriptType = System.Type.GetType(record.TargetScriptType, false, true);
                    // Type.GetType here ignores case and returns null instead of throwing when the
                    // name does not resolve.
                    if (targetScriptType != null)
                    {
                        // The search also covers children of the target, and it returns the first
                        // match found.
                        Component script = record.Target.GetComponentInChildren(targetScriptType);
                        //Found the targeted script - if it's found, the script exists on the target and exists in memory.
                        //this means if it's a prefab and its the only instance of that prefab, then this will be null.
                        if (script != null)
                        {
                            //now get the variable to update
                            FieldInfo fieldInfo = script.GetType().GetField(record.VariableName);
                            // GetField with no binding flags only finds public instance or static
                            // fields, so a private field named here is reported as missing.
                            if (fieldInfo != null)
                            {
                                // The value assigned is the first component in the spawned prefab
                                // whose type matches the field's declared type.
                                Component component = spawned_DesiredPrefab.GetComponentInChildren(fieldInfo.FieldType);
                                if (component != null)
                                {
                                    //It exists!
                                    fieldInfo.SetValue(script, component);
                                }
                                else
                                {
                                    D.LogWarning("[PrefabPlacer]: Could not find component '" + fieldInfo.FieldType.Name + "' on '" + spawned_DesiredPrefab.name + "'");
                                }
                            }
                            else
                            {
                                D.LogWarning("[PrefabPlacer]: Could not find variable named '" + record.VariableName + "' on '" + script.name + "'");
                            }
                        }
                        else
                        {
                            D.LogWarning("[PrefabPlacer]: Could not find instance of '" + record.TargetScriptType + "' on '" + record.Target.name + "'");
                        }
                    }
                    else
                    {
                        D.LogWarning("[PrefabPlacer]: Could not find System.Type '" + record.TargetScriptType + "'");
                    }
                }
                else
                {
                    D.LogWarning("[PrefabPlacer]: record.Target == null");
                }
                //remember - fire and forget. If it doesnt exist, then it doesnt exist.
                //This script is here to facilitate the game, not a part of the game
            }
        }
    }

    /// <summary>
    /// temp is never assigned in the shown code; when it is set, it is destroyed on the next frame.
    /// </summary>
    void Update()
    {
        if (temp != null)
            DestroyImmediate(temp);
    }
}

[Serializable]
public class PrefabPlacerRecord
{
    /// <summary>
    /// Before initialization, this is to be the prefab reference to reference once instantiated
    /// </summary>
    public Component Target;

    /// <summary>
    /// This only has to be filled in structure, but can be ANY name since it's reflection
    /// Type is determined at load time through System.Type.GetType(value, false, true);
    /// </summary>
    public string TargetScriptType = string.Empty;
    public string VariableName = string.Empty;
}
