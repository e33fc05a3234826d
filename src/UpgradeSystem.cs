/*
 * Creates worker units, converts a worker into another type, and keeps the per-type head counts
 * that cap how many of each may exist. AddUnit builds a SpriteHandler with this component's shared
 * HUD sprites and the type's animator controller, gives it a random speed, links it to a new
 * employee and registers that employee in GameLoop.Instance.Units while raising the type's
 * counter. ReeducateUnit spawns the replacement through AddUnit, copies the old unit's stats
 * across and then destroys the original. RemoveUnitCount lowers the counters and
 * IsUnitTypeNotMaxedOut compares them with the balance limits, so counters must be raised and
 * lowered in pairs for the caps to hold.
 */
using UnityEngine;
using System;

/// <summary>
/// Upgrade/ownership script for spawning/deleting of units.
/// </summary>
public class UpgradeSystem : MonoBehaviour
{
	/// <summary>
	/// Selection marker sprite, passed to every SpriteHandler that AddUnit creates.
	/// </summary>
	public Sprite Selected = null;
	/// <summary>
	/// Normal HUD background, handed to each new SpriteHandler.
	/// </summary>
	public Sprite Background = null;
	/// <summary>
	/// Angry HUD background, also handed to each new SpriteHandler.
	/// </summary>
	public Sprite AngryBackground = null;
	/// <summary>
	/// Lock sprite, passed into each new SpriteHandler along with the other HUD sprites.
	/// </summary>
	public Sprite LockImage = null;
	/// <summary>
	/// Yellow and red point sprite sets, passed to each new SpriteHandler next to the other HUD
	/// sprites.
	/// </summary>
	public Sprite[] PointsYellow = null;
	public Sprite[] PointsRed = null;

	/// <summary>
	/// Nothing happens if the unit is already of the target type, is at maximum fury, or the target
	/// type has reached its cap. Otherwise the old unit's destination and reservation are cleared
	/// and a replacement is spawned where the old unit stands. Fury, speeds, will power, stars,
	/// performance, reward and stimulant time are carried over, then the old unit is swapped out.
	/// </summary>
	public void ReeducateUnit(Employee employee, Type unitType)
	{
		if (employee.GetType() != unitType && employee.Fury != employee.MaxFury && IsUnitTypeNotMaxedOut(unitType))
		{
			employee.SpriteHandler.ClearDestinationData();
			employee.ClearReservation();
			// The replacement goes through AddUnit, so it raises the new type's counter and joins
			// Units before any stats are copied onto it.
			Employee newEmployee = this.AddUnit(unitType, employee.SpriteHandler.UnitObj.transform.position);
			//Set variables
			newEmployee.Fury = employee.Fury;
			// Speed and SpeedWithCargo come from the old unit; the NavMeshAgent speed AddUnit
			// rolled is left as it was.
			newEmployee.Speed = employee.Speed;
			newEmployee.SpeedWithCargo = employee.SpeedWithCargo;
			newEmployee.WillPower = employee.WillPower;
			newEmployee.Stars = employee.Stars;
			newEmployee.Performance = employee.Performance;
			newEmployee.Rewarded = employee.Rewarded;
			newEmployee.StimulantTimeLeft = employee.StimulantTimeLeft;
			
			// The new unit is selected before the old one is destroyed, and the actions UI is then
			// updated for the new selection.
			GameLoop.Instance.SelectEmployee(newEmployee);
			GameLoop.Instance.DestroyUnit(employee, true);
			GameLoop.Instance.ActionsUIController.ManagedUpdate();
		}
	}

	/// <summary>
	/// Each supported type follows the same steps, differing only in name prefix, animator
	/// controller and counter. A type that matches no branch returns null without creating anything
	/// or changing a counter.
	/// </summary>
	public Employee AddUnit(Type unitType, Vector3 spawnPosition)
	{
		Employee employee = null;

		if (unitType == typeof(Builder))
		{
			// The ID is pre-incremented inside the first argument, and arguments are evaluated
			// left to right, so name and ID agree. With GlobalID at 41, the unit is named
			// Builder_42 and given ID 42.
			SpriteHandler spriteHandler = new SpriteHandler("Builder_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.BuilderAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			// The counter rises here, and IsUnitTypeNotMaxedOut later compares it with
			// MaxBuilders.
			GameLoop.Instance.totalBuilders++;
			// Each unit gets its own agent speed drawn between the two GenericSpeed balance
			// values, so units of one type move at different speeds.
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new Builder(spriteHandler);
			// The handler is linked back to its employee before registration, so both sides
			// reference each other by the time the unit enters Units.
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(IceHandler))
		{
			// Same construction as the Builder branch, with the IceHandler prefix and animator
			// controller.
			SpriteHandler spriteHandler = new SpriteHandler("IceHandler_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.IceHandlerAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			// Counted against MaxPerType rather than MaxBuilders.
			GameLoop.Instance.totalIceHandlers++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new IceHandler(spriteHandler);
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(IceDealer))
		{
			// Same steps with the IceDealer prefix and controller; its counter is checked against
			// MaxPerType.
			SpriteHandler spriteHandler = new SpriteHandler("IceDealer_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.IceDealerAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			GameLoop.Instance.totalIceDealers++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new IceDealer(spriteHandler);
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(Fisher))
		{
			// Fisher branch, counted in totalFishers.
			SpriteHandler spriteHandler = new SpriteHandler("Fisher_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.FisherAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			GameLoop.Instance.totalFishers++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new Fisher(spriteHandler);
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(MeteoriteCatcher))
		{
			// MeteoriteCatcher branch, counted in totalMeteoriteCatchers.
			SpriteHandler spriteHandler = new SpriteHandler("MeteoriteCatcher_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.MeteoriteCatcherAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			GameLoop.Instance.totalMeteoriteCatchers++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new MeteoriteCatcher(spriteHandler);
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(Vendor))
		{
			// Vendor branch, counted in totalVendors.
			SpriteHandler spriteHandler = new SpriteHandler("Vendor_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.VendorAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			GameLoop.Instance.totalVendors++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new Vendor(spriteHandler);
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(Cook))
		{
			// Cook branch, counted in totalCooks.
			SpriteHandler spriteHandler = new SpriteHandler("Cook_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.CookAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			GameLoop.Instance.totalCooks++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			employee = new Cook(spriteHandler);
			spriteHandler.SetMaster(employee);
			GameLoop.Instance.Units.Add(employee);
		}
		else if (unitType == typeof(DistractingFemale))
		{
			// Named with the Female_ prefix rather than the type name.
			SpriteHandler spriteHandler = new SpriteHandler("Female_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.DistractingFemaleAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			// DistractingFemale and NervousKing share totalOthers, so together they draw on one
			// MaxPerType allowance.
			GameLoop.Instance.totalOthers++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			DistractingFemale unit = new DistractingFemale(spriteHandler);
			spriteHandler.SetMaster(unit);
			GameLoop.Instance.Units.Add(unit);
			employee = unit;
		}
		else if (unitType == typeof(NervousKing))
		{
			// Named with the King_ prefix rather than the type name.
			SpriteHandler spriteHandler = new SpriteHandler("King_" + ++GameLoop.Instance.GlobalID,
			                                                spawnPosition,
			                                                this.Selected,
			                                                this.Background,
			                                                this.AngryBackground,
			                                                this.LockImage,
			                                                this.PointsYellow,
			                                                this.PointsRed,
			                                                GameLoop.Instance.NervousKingAnimatorController,
			                                                GameLoop.Instance.GlobalID);
			GameLoop.Instance.totalOthers++;
			spriteHandler.NavMeshAgent.speed = UnityEngine.Random.Range(GameLoop.Instance.Balance.GenericSpeed[0],
				GameLoop.Instance.Balance.GenericSpeed[1]);
			NervousKing unit = new NervousKing(spriteHandler);
			spriteHandler.SetMaster(unit);
			GameLoop.Instance.Units.Add(unit);
			employee = unit;
		}

		// Null when unitType matched none of the branches above.
		return employee;
	}

	/// <summary>
	/// Mirrors the counting in AddUnit. Any type without its own branch, including
	/// DistractingFemale, NervousKing and unrelated types, lowers totalOthers.
	/// </summary>
	public void RemoveUnitCount(Type unitType)
	{
		if (unitType == typeof(Builder)){
			GameLoop.Instance.totalBuilders--;
		}
		else if (unitType == typeof(IceHandler)){
			GameLoop.Instance.totalIceHandlers--;
		}
		else if (unitType == typeof(IceDealer)){
			GameLoop.Instance.totalIceDealers--;
		}
		else if (unitType == typeof(Fisher)){
			GameLoop.Instance.totalFishers--;
		}
		else if (unitType == typeof(MeteoriteCatcher)){
			GameLoop.Instance.totalMeteoriteCatchers--;
		}
		else if (unitType == typeof(Vendor)){
			GameLoop.Instance.totalVendors--;
		}
		else if (unitType == typeof(Cook)){
			GameLoop.Instance.totalCooks--;
		}
		else {
			GameLoop.Instance.totalOthers--;
		}
	}

	/// <summary>
	/// Limits are strict: with MaxPerType 5, a type with 4 units passes and one with 5 does not.
	/// Only builders use MaxBuilders.
	/// </summary>
	public bool IsUnitTypeNotMaxedOut(Type unitType)
	{
		if (unitType == typeof(Builder)){
			return GameLoop.Instance.totalBuilders < GameLoop.Instance.Balance.MaxBuilders;
		}
		if (unitType == typeof(IceHandler)){
			return GameLoop.Instance.totalIceHandlers < GameLoop.Instance.Balance.MaxPerType;
		}
		if (unitType == typeof(IceDealer)){
			return GameLoop.Instance.totalIceDealers < GameLoop.Instance.Balance.MaxPerType;
		}
		if (unitType == typeof(Fisher)){
			return GameLoop.Instance.totalFishers < GameLoop.Instance.Balance.MaxPerType;
		}
		if (unitType == typeof(MeteoriteCatcher)){
			return GameLoop.Instance.totalMeteoriteCatchers < GameLoop.Instance.Balance.MaxPerType;
		}
		if (unitType == typeof(Vendor)){
			return GameLoop.Instance.totalVendors < GameLoop.Instance.Balance.MaxPerType;
		}
		if (unitType == typeof(Cook)){
			return GameLoop.Instance.totalCooks < GameLoop.Instance.Balance.MaxPerType;
		}
		// Reached by DistractingFemale, NervousKing and any type not listed above, all measured
		// against the one shared counter.
		return GameLoop.Instance.totalOthers < GameLoop.Instance.Balance.MaxPerType;
	}
}
