using UnityEngine;

/// <summary>
/// This script makes an object possessable. It describes (and controls) whether the object is currently possessed, and contains a delay so that the possession will only be active after a certain amount of time.
///
/// To check whether the object is possessed, just check the bool isPossessed. To do something at some time after possession, use the IsReady() method.
/// </summary>
public class PossessableScript : MonoBehaviour
{
	public bool isPossessed;
	public float possessDelay;
	/// <summary>
	/// Set only by Possess. Until then it is 0, so IsReady returns true.
	/// </summary>
	private float timeWhenReady; // in seconds

	// Start is called before the first frame update
	void Start()
	{
		isPossessed = false;
	}

	public void Possess()
	{
		isPossessed  = true;
		// Possessed at 10.0 s with a possessDelay of 0.5, IsReady turns true at 10.5 s.
		timeWhenReady = Time.time + possessDelay;
	}

	public void Unpossess()
	{
		// timeWhenReady is left as it is. The next Possess resets it.
		isPossessed = false;
	}

	/// <summary>
	/// Returns true when the time is after the given required delay since possession.
	/// </summary>
	public bool IsReady()
	{
		return timeWhenReady <= Time.time;
	}


}
