/// <summary>
/// The King on a visit: he wanders among the workers, and those near him freeze (the
/// KingTriggerController on his RoyalParticles). He leaves through the entrance when his WillPower
/// (one point per tick) runs out or after he has been tapped Iterations times.
/// </summary>
public class NervousKing : Employee
{
    public int Iterations = 3;
    private int touchCount;

    public NervousKing(SpriteHandler spriteHandler)
    {
        SpriteHandler = spriteHandler;
        Task = Tasks.Wander;
        Performance = 1f;
        SpriteHandler.WanderingAI.enabled = true;
    }

    public override void AI()
    {
        if (Task == Tasks.Leave)
        {
            // GameLoop removes a unit whose task is None.
            if (SpriteHandler.ReachedDestination())
                Task = Tasks.None;
            return;
        }

        if (SpriteHandler.Touched)
            touchCount++;

        if (WillPower > 0 && touchCount < Iterations)
        {
            WillPower--;
            return;
        }

        SpriteHandler.WanderingAI.enabled = false;
        SpriteHandler.NavMeshAgent.SetDestination(Destinations.Entrance.position);
        Task = Tasks.Leave;
    }
}
