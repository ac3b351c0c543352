/*
 * Each frame it restores the object's starting height and rotation but leaves x and z free, so the
 * ring follows horizontal movement while staying level.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRingMaintainPosition : MonoBehaviour
{
    private Vector3 startingPosition;
    private Quaternion startingRotation;
    
    private void Start()
    {
        startingPosition = transform.position;
        startingRotation = transform.rotation;
    }

    private void Update()
    {
        transform.position = new Vector3(transform.position.x, startingPosition.y, transform.position.z);
        transform.rotation = startingRotation;
    }

}
