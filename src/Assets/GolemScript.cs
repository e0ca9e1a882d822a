using UnityEngine;

/// <summary>
/// Acts only while its child PossessableScript is possessed and that child's possession delay has
/// passed.
/// </summary>
public class GolemScript : MonoBehaviour
{
	// External variables
	public float movementSpeed;
	public float liftDelay;

	// Internal variables
	private ObjectScript liftedObject;
	private ObjectScript closeObject;
	private PossessableScript possessable;
	private DiscreteActionScript discreteLift;
	private SpriteRenderer spriteRenderer;
	private Animator animator;
	
	// Start is called before the first frame update
	void Start()
	{
		// The possession target is the first child, not this object, so the spirit's trigger has
		// to reach that child.
		possessable = this.gameObject.transform.GetChild(0).GetComponent<PossessableScript>();
		discreteLift = new DiscreteActionScript(liftDelay);
		spriteRenderer = this.GetComponent<SpriteRenderer>();
		animator = this.GetComponent<Animator>();
	}

	// FixedUpdate is called a fixed number of times per frame.
	void FixedUpdate()
	{
		// Cleared every step and set again by Move only while a key is held, so the walk animation
		// stops once the keys are released.
		animator.SetBool("isWalking", false);

		if (possessable.isPossessed)
		{
			animator.SetBool("inGolem", true);

			if (!possessable.IsReady())
				return;

			// Can't move if holding a heavy object.
			if (liftedObject == null || liftedObject.isMovable)
			{
				// With both keys held the moves cancel out and the sprite ends up facing right.
				Move(KeyCode.A, new Vector2(-movementSpeed, 0), true);
				Move(KeyCode.D, new Vector2(movementSpeed, 0), false);
			}

			Lift(KeyCode.Q);
		}
		else
		{
			animator.SetBool("inGolem", false);
		}
	}

	/// <summary>
	/// Moves the character in a certain direction if the given key is down.
	/// </summary>
	private void Move(KeyCode keyCode, Vector2 change, bool shouldFlipSprite)
	{
		if (Input.GetKey(keyCode))
		{
			transform.position += (Vector3)change;
			spriteRenderer.flipX = shouldFlipSprite;

			animator.SetBool("isWalking", true);
		}
	}

	/// <summary>
	/// Lifts a nearby object, or puts down the object being carried.
	/// </summary>
	private void Lift(KeyCode keyCode)
	{
		// One delay gates both pick-up and put-down, so holding Q does not toggle the object every
		// physics step.
		if (Input.GetKey(keyCode) && discreteLift.CanMakeAction())
		{
			if (liftedObject != null)
			{
				discreteLift.NewAction();
				// PutDown runs before reactivation and moves a movable object to the golem. An
				// immovable one stays where it was lifted.
				liftedObject.PutDown();
				
				liftedObject.gameObject.SetActive(true);
				liftedObject = null;

				animator.SetBool("isCarrying", false);
			}
			else if (closeObject != null)
			{
				discreteLift.NewAction();
				liftedObject = closeObject;
				closeObject.Lift(this.gameObject);

				// Hidden while carried. Its FixedUpdate does not run, so it does not track the
				// golem until it is put down.
				liftedObject.gameObject.SetActive(false);

				animator.SetBool("isCarrying", true);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// The newest object to enter replaces any earlier one. Leaving a different object does not
		// clear it.
		if (collision.gameObject.tag == "Object")
		{
			// Record that the golem can lift the object.
			closeObject = collision.gameObject.GetComponent<ObjectScript>();
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		// Record that the golem can't lift the object.
		if (closeObject != null && closeObject.gameObject == collision.gameObject)
			closeObject = null;
	}
}
