/*
 * Start and Update are both empty, so attaching this component has no effect.
 */
using UnityEngine;

public class RobotHighlighter : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
