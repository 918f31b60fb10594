/*
 * Direction of a danger height area, with Null as default zero.
 */
using UnityEngine;

public enum DangerHeightAear
{
    Null,
    Up,
    Down
}
