/*
 * Holds a player's PlrState. ChangeState raises OnStateChanged with the old and new values before
 * storing, so handlers that read state still see the old one.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour
{
    public delegate void StateChangedEvent(PlrState oldState, PlrState newState);

    public PlrState state;
    public event StateChangedEvent OnStateChanged;

    public void ChangeState(PlrState newState)
    {
        OnStateChanged?.Invoke(state, newState);
        state = newState;
    }
}
