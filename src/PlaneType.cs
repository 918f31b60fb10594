/*
 * Plane types I, G and D, with values zero, one and two.
 */
using UnityEngine;

public enum PlaneType
{
    I,
    G,
    D   
}
