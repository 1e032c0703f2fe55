/*
 * Moves the player with the Input System's move action while out of combat. Move stores the latest
 * input vector. Each frame, Update turns that vector into Rigidbody2D velocity, flips the sprite
 * toward the horizontal direction and feeds the vector's length to the animator's Move float.
 * canMove and isInCombat both block movement, and while either blocks it, velocity and Move are
 * held at zero.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 5f;
    private Rigidbody2D rb;
    private Vector2 moveInput;
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// Public, so it can be set directly as well as through SetCombatState.
    /// </summary>
    public bool isInCombat = false;

    private PlayerActionsController playerActionsController;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        playerActionsController = GetComponent<PlayerActionsController>();
    }

    void Update()
    {
        // Only handle physics-based movement in Update
        if (canMove && !isInCombat)
        {
            // Velocity is overwritten every frame: input (1, 0) with moveSpeed 5 gives 5 units per
            // second to the right, and releasing the key gives zero.
            rb.velocity = moveInput * moveSpeed;

            // Flip the sprite to face the movement direction
            if (moveInput.x > 0 && !isFacingRight)
            {
                Flip();
            }
            else if (moveInput.x < 0 && isFacingRight)
            {
                Flip();
            }

            animator.SetFloat("Move", moveInput.magnitude);
        }
        else
        {
            rb.velocity = Vector2.zero;
            animator.SetFloat("Move", 0f);
        }
    }

    // This method will be triggered by the Input System when the movement input changes
    public void Move(InputAction.CallbackContext context)
    {
        if (canMove && !isInCombat)
        {
            moveInput = context.ReadValue<Vector2>();
            animator.SetFloat("Move", moveInput.magnitude);
        }
        else
        {
            moveInput = Vector2.zero;
            animator.SetFloat("Move", 0f);
        }
    }

    private bool isFacingRight = true; // Track if the player is facing right
    private bool canMove = true;

    private void Flip()
    {
        isFacingRight = !isFacingRight;
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
    }

    public void SetCanMove(bool value)
    {
        canMove = value;
        if (!canMove)
        {
            animator.SetFloat("Move", 0f); // Reset the move parameter to zero if not allowed to move
        }
    }

    public void SetCombatState(bool inCombat)
    {
        isInCombat = inCombat;
        // Update animator parameter for combat state
        animator.SetBool("isInCombat", inCombat);

        if (inCombat)
        {
            // Ensure the player stops moving when entering combat
            animator.SetFloat("Move", 0f);
        }
    }
}
