/*
 * Defines the serializable Tool record and the manager holding the scene's tool objects. DeepCopy
 * builds a fresh Tool field by field, so robots and spawned tools get their own progress and
 * completion state. The prefab, icon and audio references it copies still point to the same
 * assets.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Tool
{

    public enum ToolType
    {
        INSTANT,
        REPEAT,
        HELD
    }

    [SerializeField]
    public ToolType toolType;
    
    
    [SerializeField]
    public string name = "";
    public float timer;
    [SerializeField]
    public float timeToComplete=0;
    [SerializeField]
    public float progressIncrement = 0.1f;
    [SerializeField]
    public float progressDecrement = 0.1f;
    [SerializeField]
    public GameObject toolPrefab;
    [SerializeField]
    public Sprite icon;
    [SerializeField]
    public bool isComplete=false;
    [HideInInspector]
    public bool isRepairing;
    [SerializeField]
    public float repairProgress;
    [SerializeField]
    public AudioClip audio;
}

public class ToolManager : MonoBehaviour
{
    public static Tool DeepCopy(Tool tool)
    {
        return new Tool() { name = tool.name, toolType = tool.toolType, timer = tool.timer, timeToComplete = tool.timeToComplete, progressIncrement = tool.progressIncrement, progressDecrement = tool.progressDecrement, toolPrefab = tool.toolPrefab, icon = tool.icon, isComplete = tool.isComplete, isRepairing = tool.isRepairing, repairProgress = tool.repairProgress, audio = tool.audio};
    }

    [SerializeField]
    public GameObject[] toolList = new GameObject[10];

    List<GameObject> tempList = new List<GameObject>();


    private void Start()
    {
    }

    private void Update()
    {
    }
}
