// Stand-in for Unity's NavMeshAgent (UnityEngine.AIModule): no navmesh; the agent moves straight toward its destination at its speed each Update.
namespace UnityEngine.AI
{
    /// <summary>
    /// Unlike Unity's agent, which follows a path computed on a navmesh, this agent has no navmesh,
    /// path search, acceleration or off-mesh links. Each Update it moves in a straight line toward
    /// its destination at speed.
    /// </summary>
    public struct OffMeshLinkData
    {
        public Vector3 endPos { get; internal set; }
    }

    public class NavMeshAgent : Behaviour
    {
        private Vector3 destination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float baseOffset { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(NavPosition, destination) : 0f;

        private Vector3 NavPosition => transform.position - Vector3.up * baseOffset;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            destination = target;
            hasPath = true;
            return true;
        }

        public void CompleteOffMeshLink()
        {
        }

        private void Update()
        {
            velocity = Vector3.zero;
            float step = Mathf.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance);
            if (!hasPath || !updatePosition || step <= 0f) return;
            Vector3 dir = (destination - NavPosition).normalized;
            transform.position += dir * step;
            velocity = dir * (step / Time.deltaTime);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
