/*
 * Spawns the toolList prefab at toolNum here, gives it its own Tool copy, and stores the instance
 * in that slot.
 */
using UnityEngine;

public class ToolSpawnPointScript : MonoBehaviour
{
    public ToolManager toolManager;
    public void SpawnTool(int toolNum)
    {
         GameObject go = Instantiate(toolManager.toolList[toolNum], transform.position, Quaternion.identity);
        go.GetComponent<ToolScript>().tool = ToolManager.DeepCopy(toolManager.toolList[toolNum].GetComponent<ToolScript>().tool);
        toolManager.toolList[toolNum] = go;
    }
}
