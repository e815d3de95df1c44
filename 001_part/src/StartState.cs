/*
 * Exposes one public hasStarted flag and has no behaviour of its own.
 */
using UnityEngine;

public class StartState : MonoBehaviour {

    public bool      hasStarted;
}
