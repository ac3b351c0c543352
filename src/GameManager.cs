/*
 * Runs the match as a state machine over GameState, driven by Update. WAITINGFORINPUT shows the
 * menu until PlayerManager switches to ROUNDSTARTING. ROUNDSTARTING shows the intro countdown,
 * starts both robot spawners and then enters PLAY. PLAY counts down the game clock and pauses on
 * Action4. ROUNDFINISHED shows the result and offers reload or quit. The single timer field is
 * reused: it holds the intro countdown first and is reset to the game length on entering PLAY.
 * Time.timeScale is set to 0 in PAUSED and ROUNDFINISHED and to 1 in ROUNDSTARTING and PLAY.
 * StartBounce animates the countdown text in parallel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public GamePlaySoundManagerScript sounds;
    public GameState currentState;
    public Text introTimerText, gameTimerText, winnerText, p1Text, p2Text;
    public Image pausedButton;
    public GameObject spchbbl1, spchbbl2;
    public Image[] bubbleP1positions, bubbleP2positions;
    public float timer;
    public int player1Score, player2Score;
    public GameObject sp1, sp2, menu, endmenu, instructions, playerScores;
    public Text p1ScoreText, p2ScoreText;
    /// <summary>
    /// Refreshed from InputManager.ActiveDevice on every PLAY and ROUNDFINISHED frame; PAUSED reads
    /// whichever device was stored on the last PLAY frame, which is the one that pressed pause.
    /// </summary>
    public InControl.InputDevice controller;
    
    [SerializeField]
    private float maxIntroTimer, maxGameTimer;
    private Animator timerTextAnim;

    private void Awake()
    {
        // Only the first manager to run Awake becomes the shared instance; a later one still runs
        // its own setup.
        if (instance == null)
        {
            instance = this;
        }
        
        currentState = GameState.WAITINGFORINPUT;
        // The timer starts as the intro countdown; PLAY later reuses it for the game clock.
        timer = maxIntroTimer;
        timerTextAnim = introTimerText.gameObject.GetComponent<Animator>();
        
        StartCoroutine(StartBounce());
    }

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Created lazily when nothing has registered yet; the new object gets a fresh
                // component with no inspector references.
                instance = new GameObject("GameManager").AddComponent<GameManager>();
            }
            return instance;
        }
    }

    public void SetState(GameState state)
    {
        currentState = state;
    }
    void Update()
    {
        // The non-PLAY blocks are checked one after another in the same frame, so a state set by
        // an earlier block is handled at once; for example, PAUSED setting QUIT reaches
        // Application.Quit on that frame.
        if (currentState != GameState.PLAY)
        {
            if (currentState == GameState.WAITINGFORINPUT)
            {
                menu.SetActive(true);
                instructions.SetActive(false);
                playerScores.SetActive(false);
            }

            if (currentState == GameState.PAUSED)
            {
                pausedButton.gameObject.SetActive(true);
                Time.timeScale = 0;
                
                if (controller.Action4.WasPressed)
                {
                    // Time.timeScale stays 0 for the rest of this frame and is set back to 1 by
                    // the PLAY branch on the next frame.
                    SetState(GameState.PLAY);
                    pausedButton.gameObject.SetActive(false);
                }

                if (controller.Action3.WasPressed)
                {
                    SetState(GameState.QUIT);
                }
                
            }
            
            if (currentState == GameState.QUIT)
            {
                Application.Quit();
            }

            if (currentState == GameState.ROUNDSTARTING)
            {
                spchbbl1.SetActive(true);
                spchbbl2.SetActive(true);

                // This runs on every ROUNDSTARTING frame: the sound plays on the first one only,
                // before the timer counts down, and each spawner spawns once, as canSpawn allows.
                if (timer == maxIntroTimer)
                {
                    sounds.PlayOneShot(sounds.conveyorBelt);
                }
                
                introTimerText.gameObject.SetActive(true);
                menu.SetActive(false);
                playerScores.SetActive(true);
                instructions.SetActive(true);
                Time.timeScale = 1;
                
       
                sp1.GetComponent<RobotSpawnScript>().SpawnRobot();
                sp1.GetComponent<RobotSpawnScript>().gameStarted = true;
                sp2.GetComponent<RobotSpawnScript>().SpawnRobot();
                sp2.GetComponent<RobotSpawnScript>().gameStarted = true;
                        
                // Example with maxIntroTimer 3: the text reads 3, 2, 1, then 0, which becomes GO!.
                // Time.timeScale was just set to 1, so this subtracts plain deltaTime.
                timer -= Time.deltaTime * Time.timeScale;
                introTimerText.text = Mathf.RoundToInt(timer).ToString();
                if (introTimerText.text == "0")
                {
                    introTimerText.text = "GO!";
                    // While the text rounds to 0 (timer between -0.5 and 0.5), the timer drops
                    // twice per frame, so GO! lasts about 0.5 s instead of 1 s.
                    timer -= Time.deltaTime * Time.timeScale;
                    
                }
                if (introTimerText.text == "-1")
                {
                    // "GO!" stays shown for this last frame, until PLAY hides the intro text.
                    introTimerText.text = "GO!";
                    SetState(GameState.PLAY);
                    timer = maxGameTimer;
                }

            }

            if (currentState == GameState.ROUNDFINISHED)
            {
                endmenu.SetActive(true);
                Time.timeScale = 0;
                
                // Equal scores, including 0 to 0, fall through to the draw message.
                if (player1Score < player2Score)
                {
                    winnerText.text = "Player 2 wins!";
                }
                else if (player2Score < player1Score)
                {
                    winnerText.text = "Player 1 wins!";
                }
                else
                {
                    winnerText.text = "It's a draw!";
                }

                p1Text.text = "Player 1 scored " + player1Score + " points";
                p2Text.text = "Player 2 scored " + player2Score + " points";


                
                controller = InControl.InputManager.ActiveDevice;
                if (controller.Action1.WasPressed)
                {
                    // Time.timeScale is still 0 when the scene reloads; it becomes 1 again only
                    // once ROUNDSTARTING runs.
                    Application.LoadLevel("GameScene");
                    
                }

                if (controller.Action2.WasPressed)
                {
                    Application.Quit();
                }
            }
        }
        else
        {
            introTimerText.gameObject.SetActive(false);
            gameTimerText.gameObject.SetActive(true);
            Time.timeScale = 1;

            timer -= Time.deltaTime * Time.timeScale;
            gameTimerText.text = Mathf.RoundToInt(timer).ToString();

            // The rest of this frame still runs, so the timer text can show 0 or a small negative
            // value on the last frame.
            if (timer <= 0)
            {
                SetState(GameState.ROUNDFINISHED);
            }

            // The colour is never reset, so the clock stays red for the rest of the round. For
            // example, with maxGameTimer 90 it turns red after 60 s.
            if (timer <= 30)
            {
                gameTimerText.color = Color.red;
            }


            
            controller = InControl.InputManager.ActiveDevice;
            if (controller.Action4.WasPressed)
            {
                SetState(GameState.PAUSED);
            }
            
        }
    }
    
    private IEnumerator StartBounce()
    {
        // Each cycle lasts 1 s: 0.5 s bouncing and 0.5 s at rest. The text is checked only at the
        // start of a cycle, so the disappear animation starts 0.2 s after the first check that
        // finds GO!. WaitForSeconds uses scaled time, so the loop stalls while timeScale is 0.
        if (introTimerText.text != "GO!")
        {
            timerTextAnim.SetBool("bounce", true);
            yield return new WaitForSeconds(0.5f);
            timerTextAnim.SetBool("bounce", false);
            yield return new WaitForSeconds(0.5f);
        
            StartCoroutine(StartBounce());
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
            timerTextAnim.SetBool("disappear", true);
        }
    }
}
