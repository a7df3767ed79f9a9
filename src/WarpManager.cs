/*
 * Declares an empty MonoBehaviour, and a map event handler that adds nothing to
 * CustomMapEventBase.
 */
using Battle.CustomMapEvents;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using UnityEngine;

public class WarpManager : MonoBehaviour
{
}

public class WarpTestManager : CustomMapEventBase
{
}
