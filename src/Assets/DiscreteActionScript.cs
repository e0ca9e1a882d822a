using UnityEngine;

/// <summary>
/// Represents an action that has a delay before the next action is possible.
/// Good for animations or things that shouldn't happen twice in a row.
/// </summary>
public class DiscreteActionScript
{
	private float actionDelay;
	private float lastAction;

	public DiscreteActionScript(float actionDelay)
	{
		this.actionDelay = actionDelay;
	}

	void Start()
	{
		lastAction = 0;
	}

	/// <summary>
	/// Perform this to record a new action that took place, and update the delay accordingly.
	/// </summary>
	public void NewAction()
	{
		lastAction = Time.time;
	}

	/// <summary>
	/// Whether the action can be made again, after the delay given in the constructor.
	/// </summary>
	public bool CanMakeAction()
	{
		// lastAction starts at 0, so the first action waits until Time.time reaches actionDelay.
		// With a delay of 0.5 and a last action at 3.0, the next is allowed at 3.5.
		return (lastAction + actionDelay <= Time.time);
	}
}
