// Stand-in for Unity's NavMeshAgent and NavMesh (UnityEngine.AI): straight-line movement, no mesh; not the engine.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The stand-in's mesh is the map's ground: y = 0, x and z within +-30.
            hit = new NavMeshHit { position = new Vector3(Mathf.Clamp(sourcePosition.x, -30f, 30f), 0f, Mathf.Clamp(sourcePosition.z, -30f, 30f)) };
            return Vector3.Distance(sourcePosition, hit.position) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float radius = 0.5f;
        public float angularSpeed = 120f;
        public int areaMask = NavMesh.AllAreas;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity;
        bool stopped, hasDestination;
        Vector3 target;

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool isStopped
        {
            get { return stopped; }
            set { stopped = value; if (value) velocity = Vector3.zero; }
        }

        public Vector3 nextPosition => transform.position;

        /// <summary>
        /// SetDestination and Warp always return true here, unlike Unity, which returns false when
        /// the request or the warp fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasDestination = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            target = newPosition;
            hasDestination = true;
            velocity = Vector3.zero;
            return true;
        }

        // Called once a frame by the host.
        internal void Step(float dt)
        {
            if (!isActiveAndEnabled || stopped || speed <= 0f || !hasDestination || dt <= 0f) return;
            Vector3 pos = transform.position, to = target - pos;
            float dist = to.magnitude;
            if (dist <= speed * dt)
            {
                transform.position = target;
                velocity = Vector3.zero;
                return;
            }
            velocity = to / dist * speed;
            transform.position = pos + velocity * dt;
        }
    }
}
