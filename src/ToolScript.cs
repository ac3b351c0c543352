/*
 * Makes a tool pickable: Start subscribes OnInteract, which asks the interacting player's
 * PlayerHolding to pick it up. StartHolding and StopHolding toggle kinematic physics and the
 * non-trigger colliders, leaving triggers on. Each frame Update pushes highlightAmount into the
 * material and plays highlight or unhighlight as the target's importance changes. The
 * isHighlighted guards keep those animations from restarting every frame.
 */
using UnityEngine;
using InControl;

public class ToolScript : MonoBehaviour
{
    PlayerInteractionTarget interactionTarget;

    public PlayerHolding playerHoldingThis;
    public bool isBeingHeld;
    public AudioClip toolSound;

    public Tool tool;

    Rigidbody rb;

    Animator animator;

    public Vector3 grabOffset;
    public Vector3 grabRotation;

    GameManager gm;

    public bool isHighlighted = false;

    [Range(0f , 1f)]
    public float highlightAmount = 1f;

    public int emitAmount = 5;

    Material material;

    public ParticleSystem particleEffect;

    public float highlightedOffGround = 1f;

    public void Start()
    {
        gm = GameManager.Instance;

        animator = GetComponent<Animator>();

        interactionTarget = GetComponent<PlayerInteractionTarget>();
        interactionTarget.OnInteract += OnInteract;

        MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
        // Renderer.material gives this renderer its own material instance, so the highlight value
        // set in Update affects only this tool.
        material = renderer.material;

        rb = GetComponent<Rigidbody>();
    }

    public void Highlight()
    {
        if (isHighlighted)
            return;

        animator.Play("Highlight");
        isHighlighted = true;
    }

    public void Unhighlight()
    {
        if (!isHighlighted)
            return;

        animator.Play("Unhighlight");
        isHighlighted = false;
    }

    public void StartHolding(PlayerHolding player)
    {
        playerHoldingThis = player;

        isBeingHeld = true;
        rb.isKinematic = true;

        foreach(var collider in GetComponents<Collider>())
        {
            if (collider.isTrigger)
                continue;

            collider.enabled = false;
        }

        // Taken out of interaction while held; StopHolding sets isInteractable back to true.
        interactionTarget.CancelInteractable();
    }

    public void Update()
    {
        material.SetFloat("Vector1_72813769" , highlightAmount);

        if (interactionTarget.IsImportant())
        {
            Highlight();
        }
        else
        {
            Unhighlight();
        }
    }

    public void StopHolding()
    {
        playerHoldingThis = null;
        isBeingHeld = false;
        rb.isKinematic = false;

        interactionTarget.isInteractable = true;

        foreach (var collider in GetComponents<Collider>())
        {
            if (collider.isTrigger)
                continue;

            collider.enabled = true;
        }
    }

    public void OnInteract(GameObject player)
    {
        player.GetComponent<PlayerHolding>().Pickup(this);
    }

    /// <summary>
    /// Called by RobotScript when this tool matches one of a robot's repairs.
    /// </summary>
    public void OnCorrectInteract()
    {
        particleEffect.Emit(emitAmount);
        Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Plays the drop sound only when hitting the object named Plane001.
        if (collision.gameObject.name == "Plane001")
        {

            gm.sounds.PlayOneShot(gm.sounds.itemDrop);
        }
    }
}
