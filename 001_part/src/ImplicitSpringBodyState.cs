/*
 * Mutable value type holding two floats, x and v; assignment copies both.
 */
using UnityEngine;

public struct ImplicitSpringBodyState
{
    public float x;
    public float v;
}
