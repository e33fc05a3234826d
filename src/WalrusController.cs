using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WalrusController, handle the walrus and the way to kill it
/// </summary>
public class WalrusController : MonoBehaviour
{
	//Attributes for determining the life span of the walrus
	public float WalrusLifeSpan = 120f;
	private float walrusDeployementTime;
	private float walrusPresentForSeconds;

	//GUI elements
	public Text Timer;

	public int WalrusPositionIndex; //The index of the walrus

	//Execution flags
	public bool HasBeenFed;
	public bool TimeIsUp;

	void Start()
	{
		walrusDeployementTime = Time.timeSinceLevelLoad;
		// Refreshes the visible countdown every 0.15 seconds.
		InvokeRepeating("updateCountDown", 0.15f, 0.15f);
	}

	void updateCountDown()
	{
		// Elapsed time is truncated before subtracting, e.g. 120 - (int)37.8 gives "83".
		Timer.text = (WalrusLifeSpan - (int) this.walrusPresentForSeconds).ToString();
	}

	/// <summary>
	/// Catches carriers already inside the trigger that the entry check let through. Only IceDealer
	/// and IceHandler units are trapped.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		var unit = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
		if (unit != null)
		{
			if (!unit.CompletelyStuck)
			{
				if (unit is IceDealer || unit is IceHandler)
				{
					// EventDataInt records which walrus holds the unit; release matches on this
					// index.
					unit.EventDataInt = this.WalrusPositionIndex;
					unit.CompletelyStuck = true;
					UnitStatusManager.SetAndShowStatusImage(unit, StatusImages.WTF);
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		var unit = GameLoop.Instance.GetEmployeeByName(other.gameObject.name);
		if (unit != null)
		{
			if (unit is IceDealer || unit is IceHandler)
			{
				var unitDir = unit.SpriteHandler.SpriteBehaviour.GetMovementDirection();
				var walrusDistance = Vector3.Distance(unit.SpriteHandler.UnitObj.transform.position, this.transform.position);
				// A point a quarter step ahead along the movement direction is compared with the
				// current distance to tell whether the unit is heading into the walrus.
				var hypotheticalWalrusDistance = Vector3.Distance(
					unit.SpriteHandler.UnitObj.transform.position + unitDir / 4, this.transform.position); //this only gives something in return when the unitObj is moving

				//Check if unit is coming to the position. Or if it is already overlapping.
				if (hypotheticalWalrusDistance < walrusDistance)
				{
					unit.EventDataInt = this.WalrusPositionIndex;
					unit.CompletelyStuck = true;
					if (unit.Fury != unit.MaxFury)
					{
						UnitStatusManager.SetAndShowStatusImage(unit, StatusImages.WTF);
					}
					//This prevents a walrus popping up in the middle of a unit that moves at full speed
					if (walrusDistance < 3f)
					{ //This number has to be the maximum speed of an unit
						// The destination is saved before Warp and set again after it, so the
						// pushed-back unit keeps its target.
						var dest = unit.SpriteHandler.NavMeshAgent.destination;
						// Pushes a unit that is closer than 3 units back by twice its movement
						// direction, out of the walrus.
						unit.SpriteHandler.NavMeshAgent.Warp(unit.SpriteHandler.UnitObj.transform.position - unitDir * 2f);
						unit.SpriteHandler.NavMeshAgent.SetDestination(dest);
					}
				}
			}
		}
	}

	public void Update()
	{
		this.walrusPresentForSeconds += Time.deltaTime;
		//Check lifespan
		if (this.walrusPresentForSeconds >= WalrusLifeSpan)
		{
			int count = GameLoop.Instance.Units.Count;
			// Counts down from the end so every unit is visited once. Released units get
			// EventDataInt -1 and a fresh status.
			while (count-- > 0)
			{
				if (GameLoop.Instance.Units[count].EventDataInt == this.WalrusPositionIndex)
				{
					GameLoop.Instance.Units[count].CompletelyStuck = false;
					GameLoop.Instance.Units[count].EventDataInt = -1;
					UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[count]);
				}
			}
			{ //While loop scope
				this.TimeIsUp = true;
				// Destroy takes effect at the end of the frame, so the return is needed to keep
				// the tap check from running.
				Destroy(this.gameObject);
				return; //END
			}
		}

		//Check for tap/click
		if (Input.GetMouseButtonUp(0) || Input.touchCount > 0 && PlatformSpecific.TouchPhaseMovedOrStationary())
		{
			// && binds tighter than ||: a mouse release, or any touch that is moving or
			// stationary.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				//Button scope
				if (hit.transform.gameObject.name == this.gameObject.name && Time.timeScale == GameLoop.Instance.Balance.GameSpeed
					&& GameLoop.Instance.Storage.Fish >= 300)
				{
					GameLoop.Instance.Storage.Fish -= 300;
					//Release units
					int count = GameLoop.Instance.Units.Count;
					while (count-- > 0)
					{
						if (GameLoop.Instance.Units[count].EventDataInt == this.WalrusPositionIndex)
						{
							GameLoop.Instance.Units[count].CompletelyStuck = false;
							GameLoop.Instance.Units[count].EventDataInt = -1;
							UnitStatusManager.DetermineSetAndShowStatusImage(GameLoop.Instance.Units[count]);
						}
					}
					{ //While loop scope
						this.HasBeenFed = true;
						Destroy(this.gameObject); //note to future self: this is an asynchonous process
						return; //END
					}
				}
			}
		}
	}
}
