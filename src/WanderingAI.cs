/*
 * Keeps a unit wandering at random over the NavMesh: each ManagedUpdate picks a new random
 * destination once the old one is reached or the agent has nearly stopped, unless its master is
 * targeted.
 */
using UnityEngine;

/// <summary>
/// Let an animal do Brownian motion
/// </summary>
public class WanderingAI : MonoBehaviour
{
	public SpriteHandler SpriteHandler;

	public float WanderRadius = 20f;
	public float Threshold = 0.1f;

	public void ManagedUpdate()
	{
		if (!this.SpriteHandler.Master.IsTargeted)
		{
			//Destination behaviour
			if (this.SpriteHandler.ReachedDestinationThreshold(Threshold) || this.SpriteHandler.NavMeshAgent.velocity.magnitude < 0.25f)
			{
				// The point is sampled around the current position, so each step stays within
				// WanderRadius of where the unit is now.
				Vector3 wanderPos = RandomNavSphere(transform.position, this.WanderRadius, -1);
				this.SpriteHandler.NavMeshAgent.SetDestination(wanderPos);
			}
		}
	}

	public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
	{
		Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * dist;

		randomDirection += origin;

		UnityEngine.AI.NavMeshHit navHit;

		UnityEngine.AI.NavMesh.SamplePosition(randomDirection, out navHit, dist, layermask);

		return navHit.position;
	}
}
