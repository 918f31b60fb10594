/*
 * Gear classes B, S, G and P, with values zero to three.
 */
using UnityEngine;

public enum GearClass
{
    B,
    S,
    G,
    P    
}
