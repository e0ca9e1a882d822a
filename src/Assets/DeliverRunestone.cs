using UnityEngine;
using System.Collections;

/// <summary>
/// Handles things that happen when a runestone is delivered.
/// </summary>
public class DeliverRunestone : MonoBehaviour
{
	// The door which opens when the runestone is delivered.
	public GameObject door;
	public float doorSpeed;

	/// <summary>
	/// Moves slider's y to targetY over duration seconds. Lerp clamps, so the last frame lands
	/// exactly on targetY. A duration of zero or less moves nothing.
	/// </summary>
	public static IEnumerator StartSlide(GameObject slider, float duration, float targetY)
	{
		float currentTime = 0;
		float start = slider.transform.position.y;

		while (currentTime < duration) {
			currentTime += Time.deltaTime;
			Vector3 v = slider.transform.position;

			v.y = Mathf.Lerp(start, targetY, currentTime / duration);
			slider.transform.position = v;

			yield return null;
		}
	}
		
	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Object") {
			// Each entry by an Object-tagged collider starts another slide toward y -13.
			StartCoroutine(StartSlide(door, doorSpeed, -10f + -3f));
		}
	}
}
