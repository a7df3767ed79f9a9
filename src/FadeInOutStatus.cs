/*
 * Enum of seven fade modes; four apply after a collision.
 */
using UnityEngine;

#pragma warning disable 219
#pragma warning disable 162

public enum FadeInOutStatus
{
    In,
    Out,
    InOut,
    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision
}
