/*
 * Enumerates seven fade modes: in, out or both, each with after-collision variants.
 */
using UnityEngine;

public enum FadeInOutStatus
{
    In = 0,
    Out = 1,
    InOut = 2,
    In_OutAfterCollision = 3,
    InAfterCollision = 4,
    OutAfterCollision = 5,
    InOutAfterCollision = 6,
}
