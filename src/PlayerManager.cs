/*
 * While the game waits for input, each Action1 press from the active device is handled here. A
 * press from a device already assigned to a PlayerInput is ignored. Otherwise the device goes to
 * the first PlayerInput that has none, and the round starts once every input has one, or after one
 * when continueWithOnePlayer is set. The X button image flashes grey on each press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
    {
        [Header("For testing with one controller")]
        public bool continueWithOnePlayer = false;

        public List<PlayerInput> playerInputs = new List<PlayerInput>();

        private int controllersAssigned = 0;
        public Image xButton;


        public void Update()
        {
            if (GameManager.Instance.currentState == GameState.WAITINGFORINPUT) 
                AssignControllers();
        }

        public void AssignControllers()
        {
            InControl.InputDevice incomingDevice = InControl.InputManager.ActiveDevice;
            
            if (incomingDevice.Action1.WasPressed)
            {
                if (xButton != null)
                {
                    StartCoroutine(ChangeColour());
                    // The colour is set at once and ChangeColour restores white after 0.2 s.
                    xButton.color = Color.gray;
                }

                foreach (PlayerInput playerInput in playerInputs)
                {
                    if (playerInput.controller == incomingDevice)
                    {
                        return;
                    }
                }

                foreach (PlayerInput playerInput in playerInputs)
                {
                    if (playerInput.controller == null)
                    {
                        playerInput.AssignController(incomingDevice);
                        controllersAssigned++;
                        break;
                    }
                }

                // Example with two inputs: the first new device makes the count 1, the second
                // makes it 2 and sets ROUNDSTARTING. With continueWithOnePlayer, the first device
                // starts the round on its own.
                if (controllersAssigned == playerInputs.Count ||
                    (controllersAssigned == 1 && continueWithOnePlayer))
                {
                    GameManager.Instance.SetState(GameState.ROUNDSTARTING);
                }
            }
        }

        private IEnumerator ChangeColour()
        {
            xButton.color = Color.grey;
            yield return new WaitForSeconds(0.2f);
            xButton.color = Color.white;
        }
    }
