/*
 * Moves a flood surface through three states: None hides it, Flooding raises it toward a ceiling,
 * and Draining lowers it to the minimum point and then returns to None. Flooding starts whenever
 * any sink drain reports flooding. The ceiling is the first broken flood limiter's max point, or
 * the fixed max point if none is broken. The Photon view's owner computes each target and streams
 * the state and target height, and other clients move toward the received height. The texture
 * scroll speed blends toward values for rising, falling or idle water.
 */
using UnityEngine;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class FloodWater : WELVERENObject
    {
        public enum State { None, Flooding, Draining }

         [Foldout("Setup")]
        [Header("Run 'Find All Sink Drains'")]
        [SerializeField] SinkDrain[] floodFaucets = null;

        [SerializeField]
        [Foldout("Setup")]
        [Header("Run 'Find All Flood Limiters'")]
        FloodLimiter[] floodLimiters = null;
        
        [SerializeField] 
        [Foldout("Animate Props")]
        TextureAnimate waterAnimate;
        
        [Foldout("Setup")]
        [SerializeField] GameObject flood = null;

        [SerializeField]
        [Foldout("Setup")]
        Transform floodMinPoint;

        [SerializeField]
        [Foldout("Setup")]
        Transform floodMaxPoint;

        /// <summary>
        /// Vertical texture scroll speeds that the animation blends toward while rising, while
        /// falling and at rest.
        /// </summary>
        [SerializeField]
        [Foldout("Animate Props")]
        float yFloodSpeed = .1f;

        [SerializeField]
        [Foldout("Animate Props")]
        float yDrainSpeed = -.2f;

        [Foldout("Animate Props")]
        [SerializeField] float idleYSpeed = .05f;

        /// <summary>
        /// Units per second passed to MoveTowards, the first while rising and the second while
        /// falling.
        /// </summary>
        [SerializeField]
        [Foldout("Flood Properties")]
        float floodSpeed = .1f;

        [SerializeField]
        [Foldout("Flood Properties")]
        float drainSpeed = 1f;

        [SerializeField]
        [Header("Debug")]
        State state = State.None;

        /// <summary>
        /// While true, the surface never goes from Flooding to Draining, even after every drain
        /// stops.
        /// </summary>
        [SerializeField]
        bool TESTING = true;

        /// <summary>
        /// Target position last computed by the owner, or last received on other clients; Update
        /// and both stream methods share it.
        /// </summary>
        Vector3 networkHeight;

        public State _State { get { return state; } private set { state = value; } }

        public GameObject Flood { get { return flood; } }

        [ContextMenu("Find All Sink Drains")]
        void FindAllSinkDrains()
        {
            // Replaces the inspector list with every active SinkDrain found in the loaded scenes.
            floodFaucets = FindObjectsOfType<SinkDrain>();
        }
        
        [ContextMenu("Find All Flood Limiters")]
        void FindAndSortAllFloodWindows()
        {
            
        }

        protected override void Awake()
        {
            base.Awake();
            FindAllSinkDrains();
            FindAndSortAllFloodWindows();
        }

        void Update()
        {
            // Checked every frame, so a drain that starts flooding also restarts flooding in the
            // middle of draining.
            if(state != State.Flooding && AtLeastOneDrainFlooding())
            {
                SetFlooding();
            }

            // The surface shows in both Flooding and Draining and is hidden only in None.
            flood.gameObject.SetActive(_State != State.None);

            if(_State == State.Flooding)
            {
                Vector3 topPoint;
                // Non-owners follow the streamed height; the owner computes the target and stores
                // it for the next WriteStream.
                if(!phoView.IsMine)
                {
                    topPoint = networkHeight;
                }

                else
                {
                    topPoint = GetMaxPoint();
                    networkHeight = topPoint;
                }
                // MoveTowards never overshoots. At floodSpeed 0.1 and 60 fps it moves about 0.0017
                // units a frame and lands exactly on topPoint, which the equality check below
                // relies on.
                flood.transform.position = Vector3.MoveTowards(flood.transform.position, topPoint, Time.deltaTime * floodSpeed);
            
                // If a lower ceiling appears while Flooding, the surface moves down and uses the
                // drain scroll speed. A Lerp factor of deltaTime*4 closes about 7 percent of the
                // gap per frame at 60 fps.
                if(flood.transform.position == topPoint)
                    waterAnimate.SetOffsetSpeed(0, Mathf.Lerp(waterAnimate.OffsetSpeed.y, idleYSpeed, Time.deltaTime * 4));
                else if(topPoint.y < flood.transform.position.y)
                    waterAnimate.SetOffsetSpeed(0, Mathf.Lerp(waterAnimate.OffsetSpeed.y, yDrainSpeed, Time.deltaTime * 4));
                else
                    waterAnimate.SetOffsetSpeed(0, Mathf.Lerp(waterAnimate.OffsetSpeed.y, yFloodSpeed, Time.deltaTime * 4));


                if(!AtLeastOneDrainFlooding() && !TESTING)
                    SetDraining();
                
            }

            else if(_State == State.Draining)
            {
                waterAnimate.SetOffsetSpeed(0, Mathf.Lerp(waterAnimate.OffsetSpeed.y, yDrainSpeed, Time.deltaTime * 4));
                Vector3 bottomPoint;
                if(!phoView.IsMine)
                {
                    bottomPoint = networkHeight;
                }

                else
                {
                    // Only Y comes from the min point; X and Z keep the surface's current
                    // position, so it moves straight down.
                    bottomPoint = floodMinPoint.transform.position;
                    bottomPoint.x = flood.transform.position.x;
                    bottomPoint.z = flood.transform.position.z;

                    networkHeight = bottomPoint;
                }

                flood.transform.position = Vector3.MoveTowards(flood.transform.position, bottomPoint, Time.deltaTime * drainSpeed);

                // Exact equality is reached because MoveTowards snaps onto the target once it is
                // within one step.
                if(flood.transform.position == bottomPoint)
                {
                    SetNone();
                }
            }
        }

        bool AtLeastOneDrainFlooding()
        {
            // Returns at the first drain that reports flooding; an empty array gives false.
            for (int i = 0; i < floodFaucets.Length; i++)
            {
                if(floodFaucets[i].IsFlooding())
                {
                    return true;
                }
            }
            
            return false;
        }

        void SetNone()
        {
            _State = State.None;
        }

        void SetFlooding()
        {
            _State = State.Flooding;
        }

        void SetDraining()
        {
            _State = State.Draining;
        }

        Vector3 GetMaxPoint()
        {
            Vector3 point;

            // Array order decides, not height: the first broken limiter wins, even if a later
            // broken one is lower.
            for (int i = 0; i < floodLimiters.Length; i++)
            {
                if(floodLimiters[i].Broken())
                {
                    point = floodLimiters[i].MaxWaterPoint.position;
                    point.x = flood.transform.position.x;
                    point.z = flood.transform.position.z;
                    return point;
                }
            }

            point = floodMaxPoint.transform.position;
            point.x = flood.transform.position.x;
            point.z = flood.transform.position.z;

            return point;
        }



        /// <summary>
        /// The write order, state then height, must match the read order in ReadStream.
        /// </summary>
        protected override void WriteStream (PhotonStream stream )
        {
            base.WriteStream(stream);
            stream.SendNext(state);
            stream.SendNext(networkHeight);

        }
        
        protected override void ReadStream (PhotonStream stream)
        {
            base.ReadStream(stream);
            // Overwrites the local state on receiving clients, so their Update follows the owner's
            // transitions.
            state = (State)stream.ReceiveNext();
            networkHeight = (Vector3)stream.ReceiveNext();

        }
    }
}
