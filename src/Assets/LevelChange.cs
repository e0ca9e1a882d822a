/*
 * When an object tagged "Golem" enters this trigger, it either ends the game through both
 * controllers or has GameController swap the active level for the nextLevel prefab. Start finds
 * both controllers by scene object name.
 */
using UnityEngine;

public class LevelChange : MonoBehaviour
{
	public GameObject nextLevel;
	public bool WinGame;
	private GameController gameController;
	private MenuController menuController;

	// Start is called before the first frame update
	void Start()
	{
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		menuController = GameObject.Find("Menu").GetComponent<MenuController>();
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Golem")
		{
            if (WinGame)
            {
				// GameController destroys the level and re-enables the main camera, and then the
				// menu shows its win panel.
				gameController.WinGame();
				menuController.WinGame();
            }
            else
            {
				gameController.BeginLevel(nextLevel);
			}
		}
	}


}
