/*
 * Plain data holder pairing a chance value with a required start priority.
 */
using UnityEngine;
public class AutoSpawnTileEffect {
    public int chance;
    public int startPriorityNeeded;
}
