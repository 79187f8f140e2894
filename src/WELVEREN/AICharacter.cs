/*
 * Base for bots that drive a Character through a NavMeshAgent. While active, Update steps the
 * inventory's item switch. When no event is running, Update lets the idle or has-item logic that
 * subclasses assign in Awake choose one. StartBotEvent cancels any running event before starting
 * the next. LateUpdate crosses off-mesh links through a coroutine guarded by a flag and mirrors
 * agent movement into the walk animation. Subclasses override NewTargetEnemy to choose targets.
 */
namespace WELVEREN
{
    using Photon.Pun;
    using Photon.Realtime;
    using System.Collections;
    using Homebrew;
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// Base bot that runs at most one WELVERENEvent at a time and moves through its NavMeshAgent.
    /// </summary>
    public class AICharacter : MonoBehaviour
    {
        /// <summary>
        /// Defaults to Idle, the enum's first value, so a fresh bot starts by looking for items; it
        /// changes only through SetBotState.
        /// </summary>
        private BotState currentState;
        /// <summary>
        /// The base Awake leaves both null, yet PlayRandomEvent calls into them, so a subclass must
        /// assign both in its Awake.
        /// </summary>
        protected IdleStateLogic idleEvents;
        protected HasItemStateLogic itemEvents;

        protected Character recentEnemy;
        public Character myCharacter;

        public NavMeshAgent agent;

        public bool active;

        public enum BotState
        {
            Idle,
            HasItem,
            InVehicle,
            Attacking
        }

        public float attackDistance = 1.0f;
        private float height = 0.25f;


        [Foldout("GUI Properties", false)]
        public bool debugGUI = true;

        /// <summary>
        /// The single running event; Update treats null as a cue to pick a new one. Cancel and
        /// Complete do not clear it; only StartBotEvent and SetBotEventNull change it.
        /// </summary>
        private WELVERENEvent curBotEvent;
        /// <summary>
        /// LateUpdate sees isOnOffMeshLink on every frame of a crossing; this flag stops a second
        /// traversal coroutine from starting meanwhile.
        /// </summary>
        private bool travelingOffMesh;

        /// <summary>
        /// Turns on this component and the agent, and lets the agent drive the transform's position
        /// and rotation.
        /// </summary>
        public virtual void Activate()
        {
            this.active = true;
            base.enabled = true;
            this.agent.enabled = true;
            this.agent.updatePosition = true;
            this.agent.updateRotation = true;
        }

        protected virtual void Awake()
        {
            return;
        }

        private bool automatic;

        protected GUIStyle normal;

        protected GUIStyle nullStyle;

        [Foldout("GUI Properties", false)]
        public Rect start;

        /// <summary>
        /// Leaves the component enabled, so Update and LateUpdate still run but return early while
        /// active is false.
        /// </summary>
        public void Deactivate()
        {
            this.agent.enabled = false;
            this.active = false;
        }

        public void SetBotEventNull()
        {
            this.curBotEvent = null;
        }

        public void StartBotEvent(WELVERENEvent newEvent)
        {
            // Cancelling first keeps two events from running at once.
            if (this.curBotEvent != null)
            {
                this.CancelBotEvent();
            }
            this.curBotEvent = newEvent;
            this.curBotEvent.Start(this.myCharacter);
        }

        /// <summary>
        /// Callable remotely as an RPC; it does nothing when no event is set.
        /// </summary>
        [PunRPC]
        public void CancelBotEvent()
        {
            if (this.curBotEvent != null)
            {
                this.curBotEvent.Cancel();
            }
        }

        [PunRPC]
        public void CompleteBotEvent()
        {
            if (this.curBotEvent != null)
            {
                this.curBotEvent.Complete();
            }
        }

        /// <summary>
        /// Crosses off-mesh links and keeps the walk animation in step with the agent.
        /// </summary>
        private void LateUpdate()
        {
            if (!this.active)
            {
                return;
            }
            if (this.agent.isOnOffMeshLink)
            {
                this.TravelOffMesh();
            }
            this.Animate();
        }

        /// <summary>
        /// An active bot with no event running lets its state pick the next one. Its character is
        /// disabled, so the inventory's item switch is stepped here.
        /// </summary>
        protected virtual void Update()
        {
            if (this.active)
            {
                this.myCharacter.inventory.HandleSwitch();
            }
            // Checked every frame, so the next event is chosen only once curBotEvent has been set
            // back to null.
            if (this.active && this.curBotEvent == null)
            {
                this.PlayRandomEvent();
            }
        }

        private void Animate()
        {
            if (this.agent.AgentIsMoving())
            {
                this.myCharacter.animController.SetInteger(StaticStrings.WALKING, 1);
                return;
            }
            this.myCharacter.animController.SetInteger(StaticStrings.WALKING, 0);
        }

        private void TravelOffMesh()
        {
            if (!this.travelingOffMesh)
            {
                base.StartCoroutine(this.TravelOffMeshLink());
            }
        }

        private IEnumerator TravelOffMeshLink()
        {
            // The flag is raised before the yield and cleared only after the traversal finishes,
            // so it spans the whole crossing.
            this.travelingOffMesh = true;
            yield return agent.TraverseOffMeshLink(NavMeshAgentExtensions.OffMeshStyle.Normal, height);
            this.travelingOffMesh = false;
            yield break;
        }

        public void MoveToPosition(Vector3 targetPosition)
        {
            agent.SetDestination(targetPosition);
        }

        public bool IsMoving()
        {
            return agent.AgentIsMoving();
        }

        public void InteractObject(WELVERENObject toInteract)
        {
           toInteract.InteractButtonDown(this.myCharacter, false);
        }

        /// <summary>
        /// A coroutine that starts the move and then yields one frame at a time until the agent
        /// reports it is no longer moving.
        /// </summary>
        public IEnumerator WaitMoveToPosition(Vector3 targetPosition)
        {
            MoveToPosition(targetPosition);
            while (agent.AgentIsMoving())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Idle bots go for a random free item and HasItem bots use theirs; the other states wait.
        /// </summary>
        private void PlayRandomEvent()
        {
            if (this.currentState == BotState.Idle)
            {
                // Characters count as Items here, so they are filtered out along with any item
                // already held; pickUpItem then gets a random match, or null when none remain.
                Item[] items = System.Array.FindAll(FindObjectsOfType<Item>(), i => !(i is Character) && i.GetCharacter() == null);
                this.idleEvents.pickUpItem.SetItem(items.Length > 0 ? items[Random.Range(0, items.Length)] : null);
                this.idleEvents.DetermineEvent();
            }
            else if (this.currentState == BotState.HasItem)
            {
                this.itemEvents.DetermineEvent();
            }
        }

        /// <summary>
        /// Nothing in this class clears the flag once it is set.
        /// </summary>
        public void SetAutomatic()
        {
            this.automatic = true;
        }

        public bool IsAutomatic()
        {
            return this.automatic;
        }

        public WELVERENEvent GetCurrentEvent()
        {
            return this.curBotEvent;
        }

        public virtual Character NewTargetEnemy()
        {
            return null;
        }

       public void SetBotState(BotState state)
        {
            this.currentState = state;
        }

        public Character GetLastEnemy()
        {
            return this.recentEnemy;
        }
    }
}
