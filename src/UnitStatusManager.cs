/*
 * Picks one status icon for a worker each time it is asked, draws it on the unit's HUD sprite
 * renderers and fires the matching animator trigger. DetermineSetAndShowStatusImage decides the
 * state from the employee's flags in a fixed priority order, then hands off to ShowStatusImage,
 * which maps the state to a sprite. The private helpers pick cargo, progress, shortage or animated
 * frames. The chosen state is kept in employee.StatusImage and the sleep frame counter lives on
 * the SpriteHandler, so successive calls continue where the last one stopped, while
 * SetAndShowStatusImage lets callers force a state directly.
 */
using UnityEngine;

/// <summary>
/// To determine the UnitStatusImage of an employee.
/// </summary>
public static class UnitStatusManager
{
	/// <summary>
	/// Branches are tested top to bottom and the first match wins, so a distracted unit shows Horny
	/// even when stuck or furious. A stuck unit at full fury falls through to Fury. Example:
	/// WillPower 0 while carrying cargo shows Sleep, not CarryCargo, because the sleep test comes
	/// first.
	/// </summary>
	public static void DetermineSetAndShowStatusImage(Employee employee)
	{
		// DistractingFemale and NervousKing get no status, animation or star update from this
		// method at all.
		if ((employee is DistractingFemale) == false && (employee is NervousKing) == false)
		{
			if (employee.Distracted)
			{
				employee.StatusImage = StatusImages.Horny;
			}
			else if ((employee.Stuck || employee.CompletelyStuck || employee.IsTargeted) && employee.Fury != employee.MaxFury)
			{
				employee.StatusImage = StatusImages.WTF;
			}
			else if (employee.Fury == employee.MaxFury)
			{
				employee.StatusImage = StatusImages.Fury;
			}
			else if (employee.WillPower == 0 && employee.SpriteHandler.NavMeshAgent.enabled)
			{
				employee.StatusImage = StatusImages.Sleep;
			}
			else if (employee.Cargo != CargoTypes.None)
			{
				employee.StatusImage = StatusImages.CarryCargo;
			}
			else if (employee.StoragteCanGiveCargo(employee.ResourceCargo) == false && employee.SpriteHandler.CurrentlyAt(LogicalDestinations.Storage))
			{
				UnitStatusManager.SetAndShowStatusImage(employee, StatusImages.NoCargo);
			}
			else if (employee.SpriteHandler.CurrentlyAt(employee.Workplace) == true)
			{
				employee.StatusImage = StatusImages.ProcessCargo;
			}
			else
			{
				employee.StatusImage = StatusImages.Walk;
			}

			//Play walk animation
			if (employee.StatusImage == StatusImages.Horny ||
				 employee.StatusImage == StatusImages.CarryCargo ||
				 employee.StatusImage == StatusImages.Walk)
			{
				// The walk trigger is fired only for moving states, and only when the agent's
				// speed is above 0.0075, so a unit standing still in one of these states keeps its
				// current animation.
				if (employee.SpriteHandler.NavMeshAgent.velocity.magnitude > 0.0075f)
				{
					employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Walk, false);
				}
			}

			// Drawing happens after the state is set, then mental state and the stars and fury
			// display are refreshed from the same employee values.
			UnitStatusManager.ShowStatusImage(employee);
			employee.UpdateMentalState(false);
			employee.SpriteHandler.SetStarsAndFury(employee.Stars, employee.Fury);
		}
	}

	/// <summary>
	/// Unlike DetermineSetAndShowStatusImage, this excludes only DistractingFemale, so a
	/// NervousKing can be given a forced status.
	/// </summary>
	public static void SetAndShowStatusImage(Employee employee, StatusImages statusImage)
	{
		if ((employee is DistractingFemale) == false)
		{
			employee.StatusImage = statusImage;
			UnitStatusManager.ShowStatusImage(employee);
		}
	}

	/// <summary>
	/// "Clean" method to visualize status sprite.
	/// </summary>
	public static void ShowStatusImage(Employee employee)
	{
		// Every state but Fury restores the normal HUD background, undoing the angry background
		// that an earlier Fury call left behind.
		if (employee.StatusImage != StatusImages.Fury)
		{
			employee.SpriteHandler.BackgroundHUDRenderer.sprite = employee.SpriteHandler.Background;
		}

		switch (employee.StatusImage)
		{
			case StatusImages.Walk:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Walk;
				break;
			case StatusImages.Sleep:
				// Sleep advances one animation frame per call rather than showing a fixed sprite.
				UnitStatusManager.showNextFrame(UnitStatusImages.Instance.Sleep, employee);
				// A sleep animation is chosen only when fury is below maximum and the agent is
				// enabled: WorkSleep at the workplace when not stuck, StandSleep otherwise.
				if (employee.Fury != employee.MaxFury && employee.SpriteHandler.NavMeshAgent.enabled)
				{
					if (employee.SpriteHandler.CurrentlyAt(employee.Workplace) && employee.Stuck == false && employee.CompletelyStuck == false)
					{
						employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.WorkSleep, false);
					}
					else
					{
						employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.StandSleep, false);
					}
				}
				break;
			case StatusImages.Fury:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Angry;
				employee.SpriteHandler.BackgroundHUDRenderer.sprite = employee.SpriteHandler.AngryBackground;
				break;
			case StatusImages.Horny:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Horny;
				break;
			case StatusImages.WTF:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.WTF;
				break;
			case StatusImages.CarryCargo:
				UnitStatusManager.showCargo(employee, employee.Cargo);
				break;
			case StatusImages.ProcessCargo:
				// Progress is the processed share of CanCarry scaled to 0..10 and truncated. For
				// example, 7 processed of 20 gives 3.5, so frame 3, and a full load of 20 gives
				// frame 10.
				UnitStatusManager.showCargoPercent(employee, employee.ProductCargo, (int) ((float) employee.ProcessedAmmount / (float) employee.CanCarry * 10f));
				break;
			case StatusImages.NoCargo:
				// The icon alternates with the game-cycle count: odd cycles show the
				// missing-resource icon and even cycles the resource itself, so the two blink in
				// turn.
				if (GameLoop.Instance.GameCycles % 2 != 0)
				{
					showInsufficientCargo(employee);
				}
				else
				{
					UnitStatusManager.showCargo(employee, employee.ResourceCargo);
				}
				employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Stand, false);
				break;
			default:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Walk;
				break;
		}
	}

	/// <summary>
	/// Any cargo type without its own case, including None, shows the walk icon.
	/// </summary>
	private static void showCargo(Employee employee, CargoTypes cargoType)
	{
		switch (cargoType)
		{
			case CargoTypes.Ice:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Ice;
				break;
			case CargoTypes.IceCubes:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.IceCubes;
				break;
			case CargoTypes.Fish:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Fish;
				break;
			case CargoTypes.Food:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Food;
				break;
			case CargoTypes.Meteorites:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Meteorites;
				break;
			case CargoTypes.Cash:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Cash;
				break;
			default:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Walk;
				break;
		}
	}

	private static void showCargoPercent(Employee employee, CargoTypes cargoType, int imageIndex)
	{
		switch (cargoType)
		{
			case CargoTypes.Ice:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.IceProgress[imageIndex];
				break;
			case CargoTypes.IceCubes:
				if (employee is Builder)
				{
					// Builders working with IceCubes show construction progress from the resource
					// still held, not the processed amount. For example, CanCarry 10 and
					// ResourceAmmount 4 gives (10 - 4) / 10 * 10 = frame 6.
					var img_index = (int) ((float) (employee.CanCarry-employee.ResourceAmmount) / (float) employee.CanCarry * 10f);
					employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.ConstuctionProgress[img_index];
				}
				else
				{
					employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.IceCubesProgress[imageIndex];
				}
				break;
			case CargoTypes.Fish:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.FishProgress[imageIndex];
				employee.SpriteHandler.FlipSpriteOnX(true);
				break;
			case CargoTypes.Food:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.FoodProgress[imageIndex];
				break;
			case CargoTypes.Meteorites:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.MeteoritesProgress[imageIndex];
				break;
			case CargoTypes.Cash:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.CashProgress[imageIndex];
				break;
			default:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.Walk;
				break;
		}
		// This flip runs after the switch for every cargo type, so the final facing follows
		// WorksFacingRight.
		employee.SpriteHandler.FlipSpriteOnX(employee.WorksFacingRight);
		// A targeted unit keeps its current animation instead of being switched to Work.
		if (!employee.IsTargeted)
		{
			employee.SpriteHandler.SpriteBehaviour.SetTriggerIfRequired(AnimationParameters.Work, false);
		}
	}

	/// <summary>
	/// Cargo types without a case here leave the previous sprite in place.
	/// </summary>
	private static void showInsufficientCargo(Employee employee)
	{
		switch (employee.ResourceCargo)
		{
			case CargoTypes.Ice:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.NoIce;
				break;
			case CargoTypes.IceCubes:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.NoIceCubes;
				break;
			case CargoTypes.Fish:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.NoFish;
				break;
			case CargoTypes.Food:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.NoFood;
				break;
			case CargoTypes.Meteorites:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.NoMeteorites;
				break;
			case CargoTypes.Cash:
				employee.SpriteHandler.StatusSpriteRenderer.sprite = UnitStatusImages.Instance.NoCash;
				break;
		}
	}

	/// <summary>
	/// StatusFrameIndex persists on the SpriteHandler between calls and is wrapped before use. With
	/// 3 frames it shows 0, 1 and 2, then finds 3 past the end and restarts at 0. It is incremented
	/// after drawing, so the next call shows the next frame.
	/// </summary>
	private static void showNextFrame(Sprite[] spriteArray, Employee employee)
	{
		if (employee.SpriteHandler.StatusFrameIndex > spriteArray.Length - 1)
		{
			employee.SpriteHandler.StatusFrameIndex = 0;
		}

		employee.SpriteHandler.StatusSpriteRenderer.sprite = spriteArray[employee.SpriteHandler.StatusFrameIndex];
		employee.SpriteHandler.StatusFrameIndex++;
	}
}
