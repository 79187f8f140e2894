using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    /// <summary>
    /// Networked world object: holds its PhotonView and Rigidbody, offers detection prompts to
    /// characters, posts Wwise events on itself, keeps the Room it is in and hands the Photon
    /// stream to WriteStream and ReadStream.
    /// </summary>
    public class WELVERENObject : MonoBehaviour, IPunObservable, IOnPhotonViewOwnerChange
    {
        /// <summary>
        /// States of an item's state machine; nested here so every object type can name them.
        /// </summary>
        public enum ItemState
        {
            Detectable,
            Undetectable,
            Held,
            BeingUsed,
            BeingMoved,
            BeingDropped,
            BeingThrown,
            InAir,
            DISABLED
        }

        public static readonly string[] emptyMessages = new string[0];
        public static readonly GameControlSprite.Control[] emptyControls = new GameControlSprite.Control[0];
        static Collider[] roomResults = new Collider[4];
        const int ROOM_OCCLUSION_LAYER = 31;

        [Foldout("WELVEREN Object", false)] public PhotonView phoView;
        [Foldout("WELVEREN Object", false)] public Colliders colliders;
        [Foldout("WELVEREN Object", false)] public MeshControl meshControl;
        [Foldout("WELVEREN Object", false)] public Transform UITargetPos;
        [Foldout("WELVEREN Object", false)] public int myId;
        [Foldout("WELVEREN Object", false), SerializeField] protected string myName = "";
        [Foldout("WELVEREN Object", false), SerializeField] protected string myTip = "";
        [Foldout("WELVEREN Object", false), SerializeField] protected bool babyUsable = true;
        [Foldout("WELVEREN Object", false), SerializeField] protected bool dadUsable = true;
        [Foldout("WELVEREN Debug", false)] public bool isDetectable = true;
        [Foldout("WELVEREN Debug", false), SerializeField] protected Room currentRoom;

        protected Rigidbody rb;
        List<GameControlSprite.Control> detectedControls = new List<GameControlSprite.Control>();
        List<string> detectedMessages = new List<string>();

        public Rigidbody Rigidbody { get { return GetRigidbody(); } }
        public Room CurrentRoom { get { return currentRoom; } }
        public bool BabyUseable { get { return babyUsable; } set { babyUsable = value; } }
        public bool DaddyUseable { get { return dadUsable; } set { dadUsable = value; } }
        public List<GameControlSprite.Control> DetectedControls { get { return detectedControls; } }
        public List<string> DetectedMessages { get { return detectedMessages; } }

        protected virtual void Awake()
        {
            phoView = GetComponent<PhotonView>();
            rb = GetComponent<Rigidbody>();
            // Colliders live under a "Colliders" child, since deactivating them switches off their
            // GameObjects; ones assigned in the inspector are kept.
            Transform holder = transform.Find("Colliders");
            colliders.Set(holder ? holder.GetComponentsInChildren<Collider>() : new Collider[0], holder ? holder : colliders.colliderHolder);
            meshControl.SetRenderers(GetComponentsInChildren<Renderer>());
        }

        protected virtual void Start()
        {
            FindCurrentRoom();
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnCollisionEnter(Collision col)
        {
        }

        /// <summary>
        /// Lazily fetched, so objects whose Awake has not run yet (inactive children) still answer.
        /// </summary>
        public Rigidbody GetRigidbody()
        {
            if (rb == null)
            {
                rb = GetComponent<Rigidbody>();
            }
            return rb;
        }

        public virtual void SetKinematic(bool state)
        {
            if (GetRigidbody())
            {
                rb.isKinematic = state;
            }
        }

        /// <summary>
        /// Takes ownership of the PhotonView so this client's state becomes the streamed one.
        /// </summary>
        public void RequestPhotonView()
        {
            if (phoView && !phoView.IsMine)
            {
                phoView.RequestOwnership();
            }
        }

        #region Detection
        public virtual bool IsDetectableByCharacter(Character detector)
        {
            return isDetectable;
        }

        public virtual WELVERENObject GetDetectedObject(Character detector)
        {
            return this;
        }

        /// <summary>
        /// Runs every frame the local character targets this object and publishes its prompt.
        /// </summary>
        public virtual void Detected(Character detector)
        {
            detector.detection.curObjectUIInfo = detectedMessages.Count > 0 ? detectedMessages[0] : string.Empty;
        }

        public void SetDetectedMessages(params string[] messages)
        {
            detectedMessages.Clear();
            if (messages != null)
            {
                detectedMessages.AddRange(messages);
            }
        }

        public void SetDetectedControls(params GameControlSprite.Control[] controls)
        {
            detectedControls.Clear();
            if (controls != null)
            {
                detectedControls.AddRange(controls);
            }
        }

        /// <summary>
        /// One prompt: the text for the given control.
        /// </summary>
        public void SetUIInfo(string text, GameControlSprite.Control control = 0)
        {
            SetDetectedMessages(text);
            SetDetectedControls(control);
        }

        protected virtual void InitializeDetectedMessages()
        {
        }

        protected virtual void InitializeVehicleControls()
        {
        }

        /// <summary>
        /// Local offset of the world prompt: the UI anchor when set, else the height of the object.
        /// </summary>
        public Vector3 GetUIPosition()
        {
            return UITargetPos ? UITargetPos.localPosition : Vector3.up * colliders.GetUIHeight();
        }

        public string GetWELVERENName()
        {
            return myName;
        }

        public void SetWELVERENName(string name)
        {
            myName = name;
        }

        public string GetWELVERENTip()
        {
            return myTip;
        }

        public void SetWELVERENTip(string tip)
        {
            myTip = tip ?? string.Empty;
        }
        #endregion

        #region Interaction
        /// <summary>
        /// Sent to every client, which all run Interact for the character.
        /// </summary>
        public virtual void InteractButtonDown(Character c, bool held = false)
        {
            phoView.RPC("InteractRPC", RpcTarget.All, c.phoView.ViewID);
        }

        [PunRPC]
        public void InteractRPC(int characterViewId)
        {
            Interact(PhotonView.Find(characterViewId).GetComponent<Character>());
        }

        public virtual void Interact(Character interactor)
        {
        }

        /// <summary>
        /// A child ObjectTrigger reports what entered it; a character's detection trigger feeds its
        /// Detection.
        /// </summary>
        public virtual void TriggerEntered(Collider other, GameObject trigger)
        {
            Detection detection = GetTriggerDetection(trigger);
            WELVERENObject entered = other.GetComponentInParent<WELVERENObject>();
            if (detection != null && entered && entered != this)
            {
                detection.AddObject(entered);
            }
        }

        public virtual void TriggerExited(Collider other, GameObject trigger)
        {
            Detection detection = GetTriggerDetection(trigger);
            WELVERENObject exited = other.GetComponentInParent<WELVERENObject>();
            if (detection != null && exited)
            {
                detection.RemoveObject(exited);
            }
        }

        Detection GetTriggerDetection(GameObject trigger)
        {
            Character c = this as Character;
            if (c != null && c.detection.detectionTrigger && c.detection.detectionTrigger.gameObject == trigger)
            {
                return c.detection;
            }
            return null;
        }

        public virtual void AnimationEvents(AnimationEvent animationEvent)
        {
        }

        public virtual void PostStretchLateUpdate()
        {
        }
        #endregion

        #region Sound
        /// <summary>
        /// Posts a Wwise event on this object, or on the given emitter; a moving emitter can have
        /// its sound position updated first.
        /// </summary>
        public void PlaySound(string eventName, bool updatePosition = false, GameObject emitter = null)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }
            GameObject target = emitter ? emitter : gameObject;
            if (updatePosition)
            {
                target.GetComponent<AkGameObj>()?.SetPosition();
            }
            AkSoundEngine.PostEvent(eventName, target);
        }

        public void PlaySound(string eventName, GameObject emitter)
        {
            PlaySound(eventName, false, emitter);
        }

        public void StopObjectsSounds()
        {
            AkSoundEngine.StopAll(gameObject);
        }

        /// <summary>
        /// Shrinks the meshes to nothing, moving toward transformPoint when given, then hides them.
        /// </summary>
        public virtual IEnumerator Shrink(float speed = 4f, Transform transformPoint = null)
        {
            float timer = 0f;
            Vector3 startPos = transform.position;
            Transform holder = meshControl.meshHolder;
            Vector3[] startScale = new Vector3[meshControl.Meshes.Count];
            for (int i = 0; i < startScale.Length; i++)
            {
                startScale[i] = meshControl.Meshes[i].transform.localScale;
            }
            Vector3 holderScale = holder ? holder.localScale : Vector3.one;
            while (timer < 1f)
            {
                timer += Time.deltaTime * speed;
                if (transformPoint)
                {
                    transform.position = Vector3.Lerp(startPos, transformPoint.position, timer);
                }
                if (holder)
                {
                    holder.localScale = Vector3.Lerp(holderScale, Vector3.zero, timer);
                }
                else
                {
                    for (int i = 0; i < startScale.Length; i++)
                    {
                        meshControl.Meshes[i].transform.localScale = Vector3.Lerp(startScale[i], Vector3.zero, timer);
                    }
                }
                yield return null;
            }
            meshControl.DeactivateMeshes();
            colliders.Deactivate();
        }
        #endregion

        #region Room
        public virtual void SetRoomAsParent()
        {
            if (currentRoom != null)
            {
                transform.parent = currentRoom.WELVERENObjectParent;
            }
            else if (Map.instance)
            {
                transform.parent = Map.instance.WELVERENObjectParent;
            }
            else
            {
                transform.parent = null;
            }
        }

        /// <summary>
        /// Takes the room whose occlusion volume holds the object's position, if any.
        /// </summary>
        void FindCurrentRoom()
        {
            Room room = null;
            int amt = Physics.OverlapSphereNonAlloc(transform.position, 0.25f, roomResults, 1 << ROOM_OCCLUSION_LAYER);
            for (int i = 0; i < amt && room == null; i++)
            {
                RoomOcclusion ro = roomResults[i].GetComponentInParent<RoomOcclusion>();
                if (ro != null)
                {
                    room = ro.GetComponent<Room>();
                }
            }
            if (room != null)
            {
                SetCurrentRoom(room);
            }
        }

        protected virtual void SetCurrentRoom(Room room)
        {
            if (room == currentRoom)
            {
                return;
            }
            if (currentRoom != null)
            {
                ExitedRoom(currentRoom);
            }
            currentRoom = room;
            if (room != null)
            {
                EnteredRoom(room);
            }
        }

        protected virtual void EnteredRoom(Room room)
        {
        }

        protected virtual void ExitedRoom(Room room)
        {
        }
        #endregion

        #region Network
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                WriteStream(stream);
            }
            else
            {
                ReadStream(stream);
            }
        }

        /// <summary>
        /// Registered by objects that want it: the owning client simulates the body, the others
        /// hold it kinematic and follow the stream.
        /// </summary>
        public void OnOwnerChange(Photon.Realtime.Player newOwner, Photon.Realtime.Player previousOwner)
        {
            SetKinematic(!phoView.IsMine);
        }

        protected virtual void WriteStream(PhotonStream stream)
        {
        }

        protected virtual void ReadStream(PhotonStream stream)
        {
        }
        #endregion
    }
}
