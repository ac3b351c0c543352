/*
 * Each frame points this object's forward axis along the line from the main camera through it.
 */
using UnityEngine;

public class LookTowardsCameraScript : MonoBehaviour
{
    void Update()
    {
        transform.forward = transform.position - Camera.main.transform.position;
    }
}
