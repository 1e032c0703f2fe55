using UnityEngine;

public class EnemyRandomWalk : MonoBehaviour
{
    public float moveSpeed = 2f; // Speed of the enemy
    public float minChangeDirectionInterval = 4f; // Minimum time interval to change direction
    public float maxChangeDirectionInterval = 10f; // Maximum time interval to change direction
    public float walkRadius = 10f; // Radius within which the enemy can walk

    private BoxCollider2D movementArea; // Injected movement area
    private Vector3 targetPosition;
    private Animator animator; // Reference to the Animator component
    private SpriteRenderer spriteRenderer; // Reference to the SpriteRenderer component
    private Rigidbody2D rb2D;
    private bool canMove = true;
    private Coroutine changeDirectionCoroutine; // Coroutine reference to stop it when needed

    void Start()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb2D = GetComponent<Rigidbody2D>();
        targetPosition = transform.position;
        changeDirectionCoroutine = StartCoroutine(ChangeDirectionRoutine());
    }

    void Update()
    {
        if (canMove)
        {
            MoveTowardsTarget();
        }
        else
        {
            animator.SetBool("isWalking", false); // Ensure idle animation
        }
    }

    System.Collections.IEnumerator ChangeDirectionRoutine()
    {
        while (true)
        {
            if (!canMove)
            {
                yield break; // Exit if movement is not allowed
            }

            float interval = Random.Range(minChangeDirectionInterval, maxChangeDirectionInterval);
            yield return new WaitForSeconds(interval);

            if (canMove)
            {
                SetRandomTargetPosition();
            }
        }
    }

    void SetRandomTargetPosition()
    {
        if (movementArea != null)
        {
            float randomX = Random.Range(movementArea.bounds.min.x, movementArea.bounds.max.x);
            float randomY = Random.Range(movementArea.bounds.min.y, movementArea.bounds.max.y);
            targetPosition = new Vector3(randomX, randomY, 0);
        }
        else
        {
            float randomX = Random.Range(-walkRadius, walkRadius);
            float randomY = Random.Range(-walkRadius, walkRadius);
            targetPosition = new Vector3(transform.position.x + randomX, transform.position.y + randomY, 0);
        }

        animator.SetBool("isWalking", true); // Transition to the "Walk" animation
    }

    void MoveTowardsTarget()
    {
        if (Vector3.Distance(transform.position, targetPosition) > 0.1f)
        {
            Vector3 direction = (targetPosition - transform.position).normalized;

            // Calculate the new position
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, moveSpeed * Time.deltaTime);

            // Ensure the enemy does not go outside the movement area
            if (movementArea != null)
            {
                newPosition.x = Mathf.Clamp(newPosition.x, movementArea.bounds.min.x, movementArea.bounds.max.x);
                newPosition.y = Mathf.Clamp(newPosition.y, movementArea.bounds.min.y, movementArea.bounds.max.y);
            }

            rb2D.MovePosition(newPosition);

            // Flip the sprite based on the direction
            if (direction.x < 0)
            {
                spriteRenderer.flipX = true; // Face left
            }
            else if (direction.x > 0)
            {
                spriteRenderer.flipX = false; // Face right
            }
        }
        else
        {
            animator.SetBool("isWalking", false); // Transition to the "Idle" animation
        }
    }

    public void SetCanMove(bool value)
    {
        canMove = value;
        if (!canMove)
        {
            animator.SetBool("isWalking", false);

            if (changeDirectionCoroutine != null)
            {
                StopCoroutine(changeDirectionCoroutine);
                changeDirectionCoroutine = null;
            }
        }
        else
        {
            if (changeDirectionCoroutine == null)
            {
                changeDirectionCoroutine = StartCoroutine(ChangeDirectionRoutine());
            }
        }
    }

    public void SetMovementArea(BoxCollider2D area)
    {
        movementArea = area;
    }
}
