/*
 * Coroutine helpers and a movement check for NavMeshAgent: the wait methods yield once per frame
 * until their condition holds, and TraverseOffMeshLink carries the agent over an off-mesh link
 * along an arc and then completes the link.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace WELVEREN
{
    public static class NavMeshAgentExtensions
    {
        public enum OffMeshStyle
        {
            Jump,
            Hover,
            Normal,
        }
        public static IEnumerator WaitToBeOnMesh(this NavMeshAgent agent)
        {
            while (!(agent.isOnNavMesh))
                yield return null;
        }
        public static IEnumerator WaitForPath(this NavMeshAgent agent)
        {
            while (agent.pathPending)
                yield return null;
        }
        public static bool AgentIsMoving(this NavMeshAgent agent)
        {
            // A pending path counts as moving; after that, moving means being beyond stopping
            // distance, or being within it while still having a path and nonzero velocity.
            if (agent.pathPending) return true;
            if (!(agent.remainingDistance <= agent.stoppingDistance))
                return true;
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                return false;
            return true;
        }
        public static IEnumerator TraverseOffMeshLink(this NavMeshAgent agent, OffMeshStyle style, float height = 4f)
        {
            // Jump and Hover, or an agent that is not on a link, end at once.
            if (agent.isOnOffMeshLink && style == OffMeshStyle.Normal)
                yield return OffMeshNormal(agent, height);
        }
        public static IEnumerator OffMeshNormal(this NavMeshAgent agent, float height)
        {
            OffMeshLinkData data = agent.currentOffMeshLinkData;
            Vector3 startPos = agent.transform.position;
            Vector3 endPos = data.endPos + (Vector3.up * agent.baseOffset);
            float timer = 0f;
            float distance = Vector3.Distance(startPos, endPos);
            while (timer < 1f)
            {
                float duration = distance / agent.speed;
                float normalizedTime = 1f / duration;
                // t - t² peaks at 0.5 with height/4, so the default height of 4 gives a 1-unit
                // lift at the midpoint.
                float arc = height * (timer - (timer * timer));
                agent.transform.position = Vector3.Lerp(startPos, endPos, timer) + arc * Vector3.up;
                // timer grows by speed/distance per second, so a 6-unit link at speed 3 takes 2
                // seconds.
                timer += Time.deltaTime * normalizedTime;
                yield return null;
            }
            agent.CompleteOffMeshLink();
        }
    }
}
