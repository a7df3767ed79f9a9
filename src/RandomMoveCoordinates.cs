/*
 * Selects no axes, one of three axis planes, or all three.
 */
using UnityEngine;

#pragma warning disable 219
#pragma warning disable 162

public enum RandomMoveCoordinates
{
    None,
    XY,
    XZ,
    YZ,
    XYZ
}
