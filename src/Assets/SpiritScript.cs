using UnityEngine;

/// <summary>
/// The player's spirit moves freely until it possesses a nearby PossessableScript. It then stays
/// hidden and still until released with the same key.
/// </summary>
public class SpiritScript : MonoBehaviour
{
	// External variables
	public float movementSpeed;
	public float possessDelay;

	// Internal variables
	PossessableScript possessedObject;
	PossessableScript closeObject;
	DiscreteActionScript discretePossess;
	private SpriteRenderer spriteRenderer;
	private MusicController musicController;

	// Start is called before the first frame update
	void Start()
	{
		discretePossess = new DiscreteActionScript(possessDelay);
		spriteRenderer = this.GetComponent<SpriteRenderer>();
		// Found by name. Without an object named MusicController this throws.
		musicController = GameObject.Find("MusicController").GetComponent<MusicController>();
		musicController.transitionToSpirit();
	}

	// FixedUpdate is called a fixed number of times per frame.
	void FixedUpdate()
	{
		// Runs before movement, so a step that possesses already skips moving.
		Possess(KeyCode.E);

		// If we're possessing something, just stay in place.
		if (possessedObject != null) {
			return;
		}

		Move(KeyCode.A, new Vector2(-movementSpeed, 0), true);
		Move(KeyCode.D, new Vector2(movementSpeed, 0), false);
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
		}
	}

	private void Possess(KeyCode keyCode)
	{
		if (Input.GetKey(keyCode) && discretePossess.CanMakeAction())
		{
			// If already possessing something, stop possessing.
			if (possessedObject != null)
			{
				discretePossess.NewAction();
				// The spirit reappears where the possessed body is now, since that body may have
				// moved.
				this.transform.position = possessedObject.transform.position;
				possessedObject.Unpossess();
				possessedObject = null;

				// Play music.
				musicController.transitionToSpirit();

				// Unhide spirit.
				GetComponent<SpriteRenderer>().enabled = true;
				GetComponent<Collider2D>().enabled = true;
				// Collider and physics come back only after the move, so the spirit is not
				// simulated at its old spot.
				GetComponent<Rigidbody2D>().simulated = true;
			}
			else if (closeObject != null)
			{
				// If near something that can be possessed, then possess.
				discretePossess.NewAction();
				possessedObject = closeObject;
				closeObject.Possess();

				// Play music.
				musicController.transitionToGolem();

				// Hide spirit.
				GetComponent<SpriteRenderer>().enabled = false;
				// Physics and collider are turned off, so the hidden spirit is neither pushed nor
				// detected. closeObject keeps its value.
				GetComponent<Rigidbody2D>().simulated = false;
				GetComponent<Collider2D>().enabled = false;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		PossessableScript possessable = collision.gameObject.GetComponent<PossessableScript>();
		// Any possessable that enters replaces the previous candidate.
		if (possessable != null) {
			// record that the spirit can possess the object
			closeObject = possessable;
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		// Record that the spirit can't possess the object.
		if (closeObject != null && closeObject.gameObject == collision.gameObject)
			closeObject = null;
	}


}
