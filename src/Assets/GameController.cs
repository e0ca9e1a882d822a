using UnityEngine;

/// <summary>
/// In charge of keeping track of the game, including the various levels.
/// </summary>
public class GameController : MonoBehaviour
{
	public GameObject LevelOne;
	public GameObject activeLevel;
	public MusicController music;
	public GameObject mainCamera;
	
	// Start is called before the first frame update
	void Start()
	{
		// The game opens with the spirit loop playing.
		music.transitionToSpirit();
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// Destroys the final level and switches back to the main camera.
	/// </summary>
	public void WinGame()
	{
		// Destroy the final level.
		Destroy(activeLevel);

		// Re-activate the main camera.
		mainCamera.SetActive(true);
	}

	/// <summary>
	/// Unlike BeginLevel, this works with no active level and hides the main camera, so the menu
	/// can use it as the entry point.
	/// </summary>
	public void BeginLevelOne()
    {
		// Destroy the current level.
		if (activeLevel)
			Destroy(activeLevel);

		// Deactivate the main camera.
		mainCamera.SetActive(false);

		// Create the first level.
		activeLevel = Instantiate(LevelOne, new Vector3(0, 0, 0), Quaternion.identity);
	}

	/// <summary>
	/// Destroys the active level and then creates a new one from the prefab
	/// provided.
	/// </summary>
	public void BeginLevel(GameObject nextLevel)
	{
		// Destroy takes effect at the end of the frame, so the old and new levels briefly exist
		// together.
		Destroy(activeLevel);
		activeLevel = Instantiate(nextLevel, new Vector3(0, 0, 0), Quaternion.identity);
	}
}
