/*
 * Holds a sphere trigger that tracks which players are in range and tells each PlayerInteraction
 * when it enters or leaves. It also records which players currently treat this as their most
 * important target. OnInteract is raised when a player picks this as the chosen target.
 * isInteractable gates both trigger handlers, and CancelInteractable sends a leave notice to every
 * player in range and clears both lists.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class PlayerInteractionTarget : MonoBehaviour
{
    public delegate void InteractionEvent(GameObject player);

    [Header("Players currently in range to interact")]
    public List<PlayerInteraction> playersInRange = new List<PlayerInteraction>();
    public List<PlayerInteraction> playersImportant = new List<PlayerInteraction>();

    [Header("A higher number means this target will be picked over another one. If they are equal, the most recent target is picked")]
    public int priority = 1;

    [Header("This event is triggered when the item is interacted with")]
    public InteractionEvent OnInteract;

    public bool isInteractable = true;

    public void OnPlayerInteract(GameObject player, bool chosen)
    {
        // When chosen is false, only a log line is written and no handler runs.
        if (chosen)
        {
            OnInteract?.Invoke(player);
            Debug.Log("Player " + player.name + " interacted with " + gameObject.name);
            return;
        }

        Debug.Log("Player " + player.name + " interacted but " + gameObject.name + " was not the chosen target");
    }

    public bool IsImportant()
    {
        return playersImportant.Count > 0;
    }

    public void AddImportantPlayer(PlayerInteraction player)
    {
        // The Contains check keeps each player in the list at most once, so one Remove clears
        // them.
        if (!playersImportant.Contains(player))
        {
            playersImportant.Add(player);
        }
    }

    public void RemoveImportantPlayer(PlayerInteraction player)
    {
        if (playersImportant.Contains(player))
        {
            playersImportant.Remove(player);
        }
    }
    
    /// <summary>
    /// Stay instead of Enter means a player already inside the sphere is picked up once
    /// isInteractable turns true again; the Contains check makes this happen once, not every frame.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if (!isInteractable)
        {
            return;
        }
        
        if (other.CompareTag("Player"))
        {
            // Skips the player's own collider when this target sits on a player object.
            if (other.gameObject == gameObject)
            {
                return;
            }

            PlayerInteraction playerInteraction = other.GetComponent<PlayerInteraction>();

            if (!playersInRange.Contains(playerInteraction))
            {
                playersInRange.Add(playerInteraction);
                playerInteraction.PlayerInteractionTargetInRange(this);
            }
        }
    }
    
    public void OnTriggerExit(Collider other)
    {
        if (!isInteractable)
        {
            return;
        }
        
        if (other.CompareTag("Player"))
        {
            if (other.gameObject == gameObject)
            {
                return;
            }

            PlayerInteraction playerInteraction = other.GetComponent<PlayerInteraction>();

            // Only players added earlier get a leave notice, so a player that entered while the
            // target was not interactable is ignored here.
            if (playersInRange.Contains(playerInteraction))
            {
                playersInRange.Remove(playerInteraction);
                playerInteraction.PlayerInteractionTargetLeftRange(this);
            }
        }
    }

    public void CancelInteractable()
    {
        isInteractable = false;

        foreach (PlayerInteraction player in playersInRange)
        {
            player.PlayerInteractionTargetLeftRange(this);
        }

        playersImportant.Clear();

        // The list is replaced after each player has been told, so players still inside are added
        // again by OnTriggerStay once the target is interactable.
        playersInRange = new List<PlayerInteraction>();
    }
}
