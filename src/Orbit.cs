/*
 * Rotates every target in world space while the pointer drags this object: vertical drag turns
 * about world X, horizontal drag about world Y with the sign flipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Orbit : MonoBehaviour, IDragHandler
{
    public Transform[] targets;

    public float vertOrbitSpeed;
    public float horizOrbitSpeed;

    public void OnDrag(PointerEventData evt)
    {
        foreach (Transform target in targets)
        {
            target.Rotate(evt.delta.y * vertOrbitSpeed, -evt.delta.x * horizOrbitSpeed, 0, Space.World);
        }
    }
}
