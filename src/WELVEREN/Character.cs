/*
 * Defines a networked character that players or AI drive, and that is also an Edible item other
 * characters can pick up, carry, hug or feed. Enabled non-bot characters register in a static
 * list. The owner writes its state into the Photon stream in WriteStream, and other clients read
 * it back in ReadStream in the same order. Each frame ItemUpdate drives rooms, stance, inventory,
 * movement, controls, cameras, ragdoll and stats, branching on alive or dead and on local or
 * remote. Health, energy and sickness changes pass through per-character multipliers and clamps.
 * When the owner's health reaches zero, a Death RPC goes to all clients. Awake wires the
 * sub-components. Start records the owner, builds the local UI and chat, and reads playerId, so
 * the id set by SetPlayerId before Start decides whether the HUD is created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;
using Photon.Realtime;
using FIMSpace.Jiggling;
using Rewired;
using Homebrew;

namespace WELVEREN
{
    public class Character : Edible, Stabbable, IOnEventCallback, IPunObservable, IPunOwnershipCallbacks
    {
        /// <summary>
        /// Start invokes onCharacterPostStart after setup. TrueDeath invokes onCharacterDied as its
        /// last step.
        /// </summary>
        public static OnCharactedCreated onCharacterPostStart;
        public static OnCharactedCreated onCharacterDied;
        /// <summary>
        /// OnEnable adds to this list and OnDisable removes from it. Bots turn themselves off, so
        /// they never appear here.
        /// </summary>
        private static List<Character> activeCharacters = new List<Character>();
        public static List<Character> ActiveCharacters { get { return activeCharacters; } } 
        public static Collider[] SharedOverlapCharactersHit = new Collider[8];

        #region CHARACTER COMPONENTS

        [Foldout("Character Properties (Debug)", false)]
        CharacterUI characterUI;
        public CharacterUI PlayerHUD { get { return characterUI; } }
        public SkinScript MySkinScript { get; set; }
        public static string CHARACTER_TAG = "Character";
        /// <summary>
        /// Defaults to -1 until SetPlayerId assigns a team. SameTeam compares this value directly
        /// when the mode is not free-for-all.
        /// </summary>
        [SerializeField, Foldout("Character Properties", false)] int team = -1;
        [Foldout("Character Properties", false)] public bool canDie = false;
        [Foldout("Character Properties", false)] public int inventorySize = 8;
        [Foldout("Character Properties", false)] public float intialBuffduration = 1f;
        [Foldout("Character Properties", false)] public Detection detection = new Detection();
        [Foldout("Character Properties", false)] public float minSyncSpeed = 2f;
        [Foldout("Character Properties", false)] public bool ragdollOnDeath = true;

        /// <summary>
        /// Walks the registry in order and returns the first character whose view is owned by the
        /// given player, or null if none is. Bots are not in the registry, so they are never
        /// returned.
        /// </summary>
        public static Character GetCharacterOwnedBy(Photon.Realtime.Player ownerOfObject)
        {
            for (int i = 0; i < activeCharacters.Count; i++)
            {
                if (activeCharacters[i].phoView.Owner == ownerOfObject) return activeCharacters[i];
            }

            return null;
        }
        public RespawnState respawnState { get; protected set; }
        /// <summary>
        /// Energy must be strictly above 20. At exactly 20 a daddy cannot hug.
        /// BreakFreeFromHugger_RPC sets the hugger's energy to 0, which also blocks hugging.
        /// </summary>
        public bool CanHug { get { return characterType == CharacterType.Daddy && stats.Energy > 20; } }
        public bool CanEat { get { return canEat; } }
        public bool CanDrink { get { return canDrink; } }
        public bool CanDetect { get { return canDetect; } }
        /// <summary>
        /// Captured once in Start from the view's owner. OwnerHasQuit, UpdateHeldState and
        /// OnPlayerLeftRoom compare against it to notice that the view's owner has changed or left.
        /// </summary>
        public Photon.Realtime.Player mainOwner { get; private set; }
        /// <summary>
        /// Set only on the owning client in TrueDeath. While it is true, the dead body still reads
        /// input and drives its camera. SpectateNow and Respawn clear it.
        /// </summary>
        public bool stillControllingAfterDeath { get; protected set; }
        public PartyMember LinkedPartyMember { get { return linkedPartyMember; } }
        public int Team { get { return team; } }
        public bool ShowCursor { get { return showCursor; } set { showCursor = value; } }
        [Foldout("Character Properties", false)] public int playerId;
        [Foldout("Character Properties", false)] public Rewired.Player player;
        [Foldout("Character Properties", false)] public CharacterType characterType;
        [Foldout("Character Properties", false)] public Stats stats;
        [Foldout("Character Properties", false)] public Movement movement;
        [Foldout("Character Properties", false)] public MouseLook mLook;
        [Foldout("Character Properties", false)] public BodyParts bodyParts;
        [Foldout("Character Properties", false)] public Ragdoll ragdoll;
        [Foldout("Character Properties", false)] public Cameras cameras;
        [Foldout("Character Properties", false)] public CrowdControl crowdControl;
        [Foldout("Character Properties", false)] public CharacterState characterState;
        [Foldout("Character Properties", false)] public Effects effector;
        [Foldout("Character Properties", false)] public Stance stance;
        [Foldout("Character Properties", false)] public SkinControl skinControl;
        [Foldout("Character Properties", false)] public SkinControl uiFace;
        [Foldout("Character Properties", false)] public Controls controls;
        [Foldout("Character Properties", false)] public Inventory inventory;
        [Foldout("Character Properties", false)] public Customization customization;
        [Foldout("Buffs", false)] public BuffManager buffManager;


        [Foldout("Character Properties", false)] public GameObject throwTrail;
        [Foldout("Character Properties", false)] public AICharacter myAI;
        [Foldout("Character Properties", false)] public Animation testAnimation;
        [Foldout("Character Properties", false)] public bool isDoused;
        [Foldout("Character Properties", false)] public bool upInSmoke;
        [Foldout("Character Properties", false)] public Vehicle myVehicle;
        [Foldout("Character Properties", false)] public Vehicle lastVehicle;
        [Foldout("Character Properties", false)] public WELVERENEvent curEvent;
        [Foldout("Character Properties", false)] public bool dead;

        [Foldout("Character Properties", false), SerializeField] public AnimatorController animController;
   
        [HideInInspector] public HandTrigger handTrigger;
        [Foldout("Character Properties", false)] public IKController iKController;
        [Foldout("Character Properties", false)] public BabyWorldUI babyWorldUIPrfab;
        [Foldout("Character Properties", false)] public ModelSwapper modelSwapper;
      

        [SerializeField, Foldout("Character Properties", false)] private ChatSystem chatSystem;
        [Foldout("Character Properties", false)] public Light daddysNightMareLight;

        

        #region Network Variables
        [HideInInspector] public NavMeshAgent agent;
        [HideInInspector] public ComponentPool<ThrowTrail> throwTrailPool;
        #endregion
        #endregion

        [Foldout("Debug", false), SerializeField]
        bool isBot;

        [Foldout("Debug", false), SerializeField]
        bool ownerHasQuit;

        #region GAMEPLAY VARIABLES
        #region PARTY PROPERTES

        [Foldout("Character Properties",false)] public bool ediblebyDaddy = false;
        [Foldout("Character Properties",false)] public bool plagueMask = false;

        GameSaveData saveData;
        [Foldout("Character Properties",false)] public ChatBox chatBox;

        [SerializeField, Foldout("Character Properties", false)] private FJiggling_Active jiggler;
        PartyMember linkedPartyMember;
        #endregion
        #region PLAYER PREFERENCES
        string SkinName;
        string HatName;
        string GlassesName;
        #endregion
        #region CAMERA VARIABLES
        bool showCursor = false;
        float currentY;
        float myY;
        Vector3 dir;
        #endregion

        #region RESPAWNING
        private WaitForSeconds respawnDelay = new WaitForSeconds(5);
        /// <summary>
        /// Seconds left before Respawn spawns a replacement. Respawn sets it from the game mode and
        /// lowers it by the frame time each frame.
        /// </summary>
        float repsawnTimeRemaining;
        #endregion

        #region PUNCH VARIABLES
        float lastWaveTime;
        [SerializeField, Foldout("Character Properties (Debug)", false)] bool canEat = true;
        [SerializeField, Foldout("Character Properties (Debug)", false)] bool canDrink = true;
        [SerializeField, Foldout("Character Properties (Debug)", false)] bool canDetect = true;

       
        #endregion

        #region ROOM/AMBIENCE VARIABLES
        static string outdoorAmbienceStart = "Outside_Ambience_Start";
        static string outdoorAmbienceStop = "Outside_Ambience_Stop";
        static string outdoorNightTimeAmbienceStart = "Night_Ambience_Start";
        static string outdoorNightTimeAmbienceStop = "Night_Ambience_Stop";
        [Foldout("Character Properties", false)] public bool inDanger = false;
        [Foldout("Character Properties", false)] public List<DangerZone> dangerZones = new List<DangerZone>();
        #endregion

        #region SICKNESS/HEALTH VARIABLES
        [SerializeField, Foldout("Debug", false)] public float runningHealthLost = 0.0f;
        private float sicknessLevel;
        [SerializeField, Foldout("Debug", false)] private float currentSicknessExpression;
        private float previousSicknessExpression;
        /// <summary>
        /// previousSicknessExpression, targetSicknessExpression and sicknessExpressionT hold a
        /// one-second linear blend. SetSicknessFloat sets them, and InterpolateSicknessExpression
        /// advances the blend each frame.
        /// </summary>
        private float targetSicknessExpression;
        private float sicknessExpressionT;
        [Foldout("Character Properties", false)] public float currentLife;
        string SICKNESS_FLOAT = "Sickness";
        #endregion
       
        #region BABY UI VARIABLES
        ComponentPool<BabyWorldUI> babyWorldUIs;
        ComponentPool<BabyDangerUI> babyDangerUIs;
        List<BabyWorldUI> activeBabyUIs;
        #endregion
        #region RAGDOLL FORCE VARIABLES
        /// <summary>
        /// Target scale for the ragdoll root. UpdateScaling refills it from ScaleModifier on all
        /// three axes each frame.
        /// </summary>
        Vector3 ragdollScaleVector;
        #endregion
        #region DAD CHARACTER HOLDING VARIABLES
        [SerializeField]
        Character p_characterHuggingMe;
        string Daytime = "Daytime";
        float hugTimer;
        /// <summary>
        /// Seconds a hug must last before UpdateHeldState shows the Drop prompt and DropButtonDown
        /// lets the hugged character drop.
        /// </summary>
        float hug_length = 3;
        #endregion
        #region BABY CHARACTER HOLDING VARIABLES
        Edible feedingMe;
        [Foldout("Character Properties", false)] public Character characterImHolding;
        /// <summary>
        /// holdOffset and localEulerOffset give the local pose of the first ragdoll muscle while a
        /// dead character is the selected held item. ItemSelect and OnItemScaleComplete apply them.
        /// </summary>
        Vector3 holdOffset = new Vector3(.0209f, .0207f, -.0538f);
        Vector3 localEulerOffset = new Vector3(177.918f, 92.60899f, 7.296997f);
        #endregion

        float undetectableTimer;
        /// <summary>
        /// deadMessages and itemControl pair up by index: Eat with ObjectAction, Drop with Drop,
        /// Throw with Throw. EnterHeldState shows them when a dead body is picked up.
        /// </summary>
        string[] deadMessages = new string[] { "Eat", "Drop", "Throw" };
        GameControlSprite.Control[] itemControl = new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Drop, GameControlSprite.Control.Throw };
        float undetectableLength = 3.0f;
        /// <summary>
        /// holdTimer counts how long the owner has been carried without a hug. When it reaches
        /// HOLD_TIME (1 s), ItemUpdate sends a Drop RPC.
        /// </summary>
        float holdTimer = 0;
        float HOLD_TIME = 1f;
        public static string[] BabyInteractiveStateStrings = new string[] { "Normal", "Cold", "Ending", "RidingDog", "Sick", "Sugar", "Fire", "Sleep" };
        public static string[] BabyInstrumentStateStrings = new string[] { "Dance", "Normal", "Swinging" };
        protected string babyInteractiveSwitchGroup = "Baby_Interactive";
        protected string dogInteractiveSwitchGroup = "Dog_Interactive";
        protected string babyInstrumentChangesSwitchGroup = "Baby_InstrumentChanges";
        protected static string BabySickness = "BabySickness";
        protected static string BabyHealth = "BabyHealth";
        protected static string BabyDrowning = "BabyDrowning";
        protected static string BabyChoking = "Choke";
        protected static string BabyBurning = "BabyBurning";

        public static string[] DaddyInteractiveStateStrings = new string[] { "Normal", "Ending", "Sick", "Sugar", "Fire" };
        public static string[] DaddyInsrtumentStrings = new string[] { "Dance", "Normal" };
        protected string daddyInteractiveSwitchGroup = "Daddy_Interactive";
        protected string daddyInstrumentChangesSwitchGroup = "Daddy_InstrumentChanges";
        protected static string DaddySickness = "DaddySickness";
        protected static string DaddyHealth = "DaddyHealth";
        protected static string DaddyDrowning = "DaddyDrowning";

        /// <summary>
        /// Physics layer index, used as the bit mask 1 &lt;&lt; 31 in CastForRooms.
        /// </summary>
        private int ROOM_OCCLUSION_LAYER = 31;
        /// <summary>
        /// Buffer for the room overlap test. At most four room colliders are seen per cast.
        /// </summary>
        Collider[] roomOcclusionResults = new Collider[4];
        #region PHOTON NETWORK VARIABLES

        #region COMMAND VARIABLES
        [Foldout("Networking", false)] public PhotonView commandsView;
        Vector3 lastNetworkPosition;
        [Foldout("Networking", false), SerializeField] float correctionForgiveness = 0.05f;
        [Foldout("Networking", false)] public float teleportDistance = 1f;
        /// <summary>
        /// Remote copy of the owner's ragdoll root position. ItemUpdate eases the local ragdoll
        /// root toward it while the body is ragdolling.
        /// </summary>
        Vector3 networkPelvPos;
        Vector3 initialTeleportPosition;

        public enum RespawnState
        {
            None,
            Respawning,
            Complete
        }
        public enum TeleportState
        {
            None,
            Teleporting
        }
        [Foldout("Networking", false), SerializeField] Ragdoll.RagdollState networkRagdollState;
        /// <summary>
        /// View id of the equipped item as last sent or received. -1 means nothing is equipped.
        /// </summary>
        [Foldout("Networking", false), SerializeField] int equippedItemId = -1;
        /// <summary>
        /// Climb trigger view id last applied by NetworkClimb. -1 means not climbing. Packets that
        /// repeat the same id are ignored.
        /// </summary>
        [SerializeField, Foldout("Debug", false)] int lastClimbTriggerId = -1;

        private enum NetworkPosSyncState
        {
            None,
            Correcting,
            Ragdolling,
            InAir
        }
        #endregion
        public delegate void OnCharactedCreated(Character c);
        public bool IsTabbed { get { return PlayerHUD.TabMenu_Panels.IsOpen; } }
        #endregion
        /// <summary>
        /// All these multipliers start at 1, and the Multiply methods scale them in place, so
        /// effects stack. For example, two calls with 0.5 leave a value of 0.25.
        /// </summary>
        [Foldout("Multipliers", false), SerializeField] float drinkBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float sicknessBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float healthBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float energyBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float dadHealingPowerBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float buffBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float temperatureBoost = 1;
        [Foldout("Multipliers", false), SerializeField] float vehicleRidingSpeed = 1;
        [Foldout("Multipliers (Debug)", false), SerializeField] float gravityMultiplier = 1;
        [Foldout("Multipliers", false), SerializeField] float staminaUsageMultiplier = 1;


       
        [Foldout("Special Move", false)] public SpecialMove specialMove;
        [Foldout("Special Move", false)] public Perk_List specialMovesList;

        [Foldout("In Game Phone", false)] public Transform phoneParent;
        [Foldout("Buffs", false)] public FireBuff fireBuff;

    
        [Foldout("Character Properties", false), SerializeField] private bool canLoseHealth = true;
        [Foldout("Character Properties", false), SerializeField] private bool canGetSick = true;
        [Foldout("Character Properties", false), SerializeField] private bool canLoseEnergy = true;
        [Foldout("Character Properties", false), SerializeField] private bool canLoseOxygen = true;
        private bool canLoseHealthViaSickness = true;

        #endregion


        public bool CanLoseHealthViaSickess { get { return canLoseHealthViaSickness; } set { canLoseHealthViaSickness = value; } }
        public bool CanLoseOxygen { get { return canLoseOxygen; } }
        public bool CanLoseEnergy { get { return canLoseEnergy; } }
        
        /// <summary>
        /// Written only in ReadStream, so it holds the owner's movement rotation direction on
        /// remote clients.
        /// </summary>
        public Vector3 targetNetworkRotationDirection { get; private set; }
        /// <summary>
        /// AddInteractable inserts at the front, so index 0 is the most recently added
        /// interactable.
        /// </summary>
        [SerializeField, Foldout("Debug", false)] private List<Interactable> interactables = new List<Interactable>();
        /// <summary>
        /// Cached wait object that StairForce yields on, so it waits one physics step.
        /// </summary>
        private WaitForFixedUpdate fixedUpdateWait = new WaitForFixedUpdate();
              
        protected float proneWalkingSpeedMultiplier = 1;
        protected float standWalkingSpeedMultiplier = 1;
        [Foldout("Character Properties", false)] public Vector3 targetBodyRotation = Vector3.zero;
        Quaternion prevNeckRotation = Quaternion.identity;
        /// <summary>
        /// Upward velocity, in units per second, that StairForce adds in one step.
        /// </summary>
        [Foldout("Character Properties", false)] public float multiplier = 5;

        #region NETWORKING
        /// <summary>
        /// Transform syncing through the base class is turned off while seated in a vehicle.
        /// </summary>
        protected override bool ShouldBeSyncingTransform()
        {
            if (myVehicle)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The order of writes here must match ReadStream exactly: hugger view id (-1 for none),
        /// base data, position, pelvis position, rotation direction, equipped item id, target
        /// stance, ragdoll state, dead flag, dancing flag and movement state. Climb trigger id and
        /// climb X follow only when climbing. Camera and mouse-look data come last.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            // Sent before the base data because ReadStream resolves the hugger before handing the
            // stream to the base class.
            if(CharacterHuggingMe)
            {
                stream.SendNext(CharacterHuggingMe.phoView.ViewID);
            }
            else
            {
                stream.SendNext(-1);
            }

            base.WriteStream(stream);

            if (inventory.curItem != null)
            {
                // Also cached on the sender, so the field always reflects the item most recently
                // written.
                equippedItemId = inventory.curItem.phoView.ViewID;
            }
            else
            {
                equippedItemId = -1;
            }

            stream.SendNext(transform.position);
            stream.SendNext(bodyParts.ragdollRoot.transform.position);
            stream.SendNext(movement.rotationDirectionToSync);
            stream.SendNext(equippedItemId);
            stream.SendNext(stance.GetTargetStance());
            stream.SendNext(ragdoll.GetRagdollState());
            stream.SendNext(dead);
            stream.SendNext(movement.IsDancing);
            stream.SendNext(movement.CurrentMovementState);
            // These two extra values are written only in the climbing state. ReadStream reads them
            // only when the received state is Climbing, which keeps both sides aligned.
            if(movement.CurrentMovementState == Movement.MovementState.Climbing)
            {
                stream.SendNext(movement.ClimbTrigger ? movement.ClimbTrigger.photonView.ViewID : -1);
                stream.SendNext(movement.ClimbXPoint);
            }
            // Cameras and mouse look each write their own data. They must come last and in the
            // same order as in ReadStream.
            cameras.PhotonUpdate(stream);
            mLook.PhotonUpdate(stream);
        }
        protected override void ReadStream(PhotonStream stream)
        {
                // Reads in the same order WriteStream writes. Any change on one side must be
                // mirrored on the other, or every later value is read from the wrong slot.
                int viewID = (int)stream.ReceiveNext();

                if(viewID == -1)
                {
                    CharacterHuggingMe = null;
                }
                else
                {
                    // Resolves the hugger from its view id on this client by taking the Character
                    // component of the found view.
                    CharacterHuggingMe = PhotonView.Find(viewID).GetComponent<Character>();
                }
                base.ReadStream(stream);



            lastNetworkPosition = (Vector3)stream.ReceiveNext();
            networkPelvPos = (Vector3)stream.ReceiveNext();
            targetNetworkRotationDirection = (Vector3)stream.ReceiveNext();
            equippedItemId = (int)stream.ReceiveNext();
            // The stance is read here but applied later, and only if it differs from the current
            // stance.
            Stance.StanceState networkStance = (Stance.StanceState)stream.ReceiveNext();
            networkRagdollState = (Ragdoll.RagdollState)stream.ReceiveNext();
            dead = (bool)stream.ReceiveNext();
            movement.IsDancing = (bool)stream.ReceiveNext();
            Movement.MovementState movementReceivedState = (Movement.MovementState)stream.ReceiveNext();
            // When the owner is climbing, the trigger id and X position are passed on. Otherwise
            // NetworkClimb(-1, 0) clears the stored id, so a later climb on the same trigger still
            // starts.
            if (movementReceivedState == Movement.MovementState.Climbing)
            {
                int climbTriggerId = (int)stream.ReceiveNext();
                float targetX = (float)stream.ReceiveNext();
                NetworkClimb(climbTriggerId, targetX);
            }
            else
            {
                NetworkClimb(-1, 0);
            }

            // The item switch happens only if the view exists on this client, differs from the
            // current item and is already in the inventory. Any other id is ignored.
            if (equippedItemId != -1)
            {
                PhotonView pickupView = PhotonView.Find(equippedItemId);

                if (pickupView != null)
                {
                    Item item = pickupView.GetComponent<Item>();

                    if (item != inventory.curItem)
                    {
                        if (inventory.HasItem(item))
                        {
                            inventory.SwitchItemNetwork(inventory.IndexOf(item));
                        }
                    }
                }
            }

            if (networkStance != stance.GetCurrentStance())
            {
                stance.ReceivedNetworkStance(networkStance);
            }

            // The ragdoll state is handed over on every packet without comparing it first.
            ragdoll.ReceivedNetworkRagdollState(networkRagdollState);

            cameras.PhotonUpdate(stream);
            mLook.PhotonUpdate(stream);
        }

        /// <summary>
        /// When the original owner leaves, the character is flagged. A daddy also dies, while a
        /// baby stays in the world.
        /// </summary>
        public void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
        {
            if(mainOwner == otherPlayer)
            {
                ownerHasQuit = true;
                Debug.LogError("My owner has quit the game");
                if(characterType == CharacterType.Daddy)
                {
                    Death();
                }
            }
        }

        /// <summary>
        /// Runs for every received packet. Example: ids 7, 7, -1, 7 start the climb on the first 7,
        /// skip the second, record the end on -1, and start again on the last 7. The -1 path calls
        /// nothing on movement.
        /// </summary>
        private void NetworkClimb(int climbTriggerId, float targetX)
        {
            if (climbTriggerId == lastClimbTriggerId) { return; }

            lastClimbTriggerId = climbTriggerId;

            if (climbTriggerId == -1) { return; }

            Debug.Log("Network climbing now!");
            ClimbTrigger ct = PhotonView.Find(climbTriggerId).GetComponent<ClimbTrigger>();
            movement.SetClimbing(ct, targetX);
        }

        /// <summary>
        /// On top of the base rule, the network position is not applied while climbing, while a
        /// pickup is in progress, or while the character is being moved as an item.
        /// </summary>
        protected override bool UseNetworkPosition()
        {
            return base.UseNetworkPosition() && movement.CurrentMovementState != Movement.MovementState.Climbing && pickingUp == null && CurrentItemState != ItemState.BeingMoved;
        }
        #endregion

        /// <summary>
        /// The base being-used update runs only for a dead body, which behaves as an item.
        /// </summary>
        protected override void UpdateBeingUsedState()
        {
            if (dead)
            {
                base.UpdateBeingUsedState();
            }
        }

        #region MOVEMENT ANIMATION VARIABLES

        protected virtual void Start_DaddysNightmare()
        {
   

        }
        #endregion
        #region SPECIAL MOVES

        /// <summary>
        /// Takes an index into the perk list. -1 and out-of-range values are ignored. The asset is
        /// loaded from Resources under "SpecialMoves/" plus the perk name, instantiated as a child
        /// of this character, and linked back to it.
        /// </summary>
        protected virtual void CreateSpecialMove(int id)
        {
            if (id == -1) { return; }

            if (id >= specialMovesList.perks.Length || id < 0) { return; }

            SpecialMove asset = Resources.Load<SpecialMove>("SpecialMoves/" + specialMovesList.perks[id].PerkName);
            if (asset == null)
            {
                Debug.LogError("Special move resource is not there.");
                return;
            }
            specialMove = Instantiate(asset, transform);
            specialMove.SetCharacter(this);

        }
        #endregion

        #region ANIMATION METHODS

        /// <summary>
        /// Subscribed to the animator's event handler in Start. The event's string parameter
        /// selects the action: throwing the current item, or a left or right footstep sound.
        /// </summary>
        public override void AnimationEvents(AnimationEvent animationEvent)
        {
            if (animationEvent.stringParameter == "throwItem")
            {
                if(inventory.curItem != null)
                {
                    inventory.curItem.ThrowEvent();
                }       
            }
            else if (animationEvent.stringParameter == "LeftFoot")
            {
                // No footstep plays in the air, while ragdolling, while climbing or while in a
                // vehicle.
                if (!movement.IsGrounded() || ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE || movement.CurrentMovementState == Movement.MovementState.Climbing || movement.CurrentMovementState == Movement.MovementState.InVehicle)
                {
                    return;
                }
                // Clips blended below half weight are skipped, so only the dominant clip of a
                // blend plays footsteps.
                if (animationEvent.animatorClipInfo.weight < 0.5f) { return; }         
                // Babies choose between crawl and walk/run sounds. Daddies choose between crawl,
                // run and walk.
                if (characterType == CharacterType.Baby)
                {
                    if (stance.GetCurrentStance() == Stance.StanceState.Crawling)
                    {
                        PlaySound(SoundEvents.BabySoundEvents.Baby_Crawl_L.ToString(), true, null);
                    }
                    else
                    {
                        PlaySound(SoundEvents.BabySoundEvents.Baby_Walk_Run_L.ToString(), true, null);
                    }
                }
                else
                {
                    if (stance.GetCurrentStance() == Stance.StanceState.Crawling)
                    {
                        PlaySound(SoundEvents.DaddySoundEvents.Daddy_Crawl_L.ToString(), true, null);
                    }
                    else
                    {
                        if (movement.CurrentMovementState == Movement.MovementState.Running)
                        {
                            PlaySound(SoundEvents.DaddySoundEvents.Daddy_Run_L.ToString(), true, null);
                        }
                        else
                        {
                            PlaySound(SoundEvents.DaddySoundEvents.Daddy_Walk_L.ToString(), true, null);
                        }
                    }
                }
            }
            else if (animationEvent.stringParameter == "RightFoot")
            {
                if (!movement.IsGrounded() || ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE || movement.CurrentMovementState == Movement.MovementState.Climbing || movement.CurrentMovementState == Movement.MovementState.InVehicle)
                {
                    return;
                }
                if (animationEvent.animatorClipInfo.weight < .5f) { return; }
                if (characterType == CharacterType.Baby)
                {
                    if (stance.GetCurrentStance() == Stance.StanceState.Crawling)
                    {
                        PlaySound(SoundEvents.BabySoundEvents.Baby_Crawl_R.ToString(), true, null);
                    }
                    else
                    {
                        PlaySound(SoundEvents.BabySoundEvents.Baby_Walk_Run_R.ToString(), true, null);
                    }
                }
                else
                {
                    if (stance.GetCurrentStance() == Stance.StanceState.Crawling)
                    {
                        PlaySound(SoundEvents.DaddySoundEvents.Daddy_Crawl_R.ToString(), true, null);
                    }
                    else
                    {
                        if (movement.CurrentMovementState == Movement.MovementState.Running)
                        {
                            PlaySound(SoundEvents.DaddySoundEvents.Daddy_Run_R.ToString(), true, null);
                        }
                        else
                        {
                            PlaySound(SoundEvents.DaddySoundEvents.Daddy_Walk_R.ToString(), true, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Any stance other than Standing returns "Crawl", even while running. Standing returns
        /// "Run" or "Walk" from the movement state.
        /// </summary>
        private string GetMovementSoundState()
        {
            if (movement.CurrentMovementState == Movement.MovementState.Running)
            {
                if (stance.GetCurrentStance() != Stance.StanceState.Standing)
                {
                    return "Crawl";
                }
                else
                {
                    return "Run";
                }
            }
            else
            {
                if (stance.GetCurrentStance() != Stance.StanceState.Standing)
                {
                    return "Crawl";
                }
                else
                {
                    return "Walk";
                }
            }
        }

        #endregion
        #region SKINS
        /// <summary>
        /// Stores the cosmetic names so Respawn can pass them to the game mode's spawn call. The
        /// bot flag Respawn passes comes from the isBot field, not from this parameter.
        /// </summary>
        public void CacheSkinInfo(string SkinName, string HatName, string GlassesName, bool isBot)
        {
            this.SkinName = SkinName;
            this.HatName = HatName;
            this.GlassesName = GlassesName;
        }
        /// <summary>
        /// Applies skin, hat and glasses through the model swapper. It then sets myColor from the
        /// skin gradient at the same value used for the skin.
        /// </summary>
        public void SpawnSkins(string SkinName, string HatName, string GlassesName, float colorGradientValue)
        {
            modelSwapper.SetSkin(SkinName, colorGradientValue, this);
            modelSwapper.SetHat(HatName);
            modelSwapper.SetGlasses(GlassesName);
            myColor = modelSwapper.skinColorData.skinColorGradient.Evaluate(colorGradientValue);
        }
        #endregion
        
        #region INITIALIZATION
        /// <summary>
        /// An id of -1 makes the character a bot, driven by its AI. For the local owner, the id
        /// picks the Rewired player and builds controls: through the party manager when one exists,
        /// otherwise straight from ReInput. Remote copies store only the id and team.
        /// </summary>
        public void SetPlayerId(int i, int team = 0)
        {
            playerId = i;

            if(phoView == null)
            {
                Debug.LogError("PHO VIEW IS NULL");
            }

            this.team = team;

            if(i == -1) //-1 (no player) means that it's a bot.
            {
                isBot = true;
                // As OnEnable does for bots: the AI drives the character from now on, with the
                // inventory and hands that Start would set up.
                enabled = false;
                inventory.Set(this);
                iKController.InitHands();
                myAI.Activate();
                return;
            }

            if (phoView.IsMine)
            {
                if (PartyManager.instance)
                {
                    player = PartyManager.instance.GetRewiredPlayer(playerId);

                    // The party member list is indexed by playerId. The member's ActiveCharacter
                    // is pointed back at this character so both sides can reach each other.
                    linkedPartyMember = PartyManager.instance.PartyMembers[playerId];
                    linkedPartyMember.ActiveCharacter = this;

                    controls = new Controls(linkedPartyMember);
                    controls.SetCharacter(this);
                }
                else
                {
                    player = Rewired.ReInput.players.GetPlayer(playerId);
                    controls = new Controls(player);
                }
          
            }
        }
        /// <summary>
        /// Local-player setup called from Start. Save data comes from the party member, or a fresh
        /// object if there is no party manager. It then creates and shows the HUD for this player
        /// id, binds break-free success, and initializes the inventory UI.
        /// </summary>
        protected virtual void MakeMine()
        {
            saveData = PartyManager.instance ? PartyManager.instance.PartyMembers[playerId].GameSaveData : new GameSaveData();
            characterUI = CharacterUI.CreateUI(playerId);
            characterUI.enabled = true;
            characterUI.gameObject.SetActive(true);
            
            characterUI.breakFreeMiniGame.OnCompleteSuccess += BreakFreeFromController;
            characterUI.Set(this);

            inventory.InitializeUI();

            SetKinematic(false);
        }
        
        /// <summary>
        /// Remote copies turn off their detection trigger, so only the owner's detection trigger
        /// stays active.
        /// </summary>
        protected virtual void NotMine()
        {
            SetKinematic(false);
            if(detection.detectionTrigger != null)
            {
                detection.detectionTrigger.gameObject.SetActive(false);
            }
        }

        [PunRPC]
        public void Climb(Vector3 targetPoint, Quaternion rot)
        {
            movement.SetClimbing(targetPoint, rot);
        }
        [PunRPC]
        public void DeactivateRagdoll()
        {
        }
        #endregion
     
        #region INPUT HANDLING
        /// <summary>
        /// Does nothing without a HUD or while the tab menu is open. Otherwise it toggles pause on
        /// the pause control, or on Start when the last active controller is a joystick.
        /// </summary>
        void HandlePauseMenu()
        {
            if(PlayerHUD == null) { return; }

            if (PlayerHUD.TabMenu_Panels.IsOpen) { return; }

            if (controls.Pause() || (linkedPartyMember.MenuControls.Start_down && linkedPartyMember.RewiredPlayer.controllers.GetLastActiveController().type == ControllerType.Joystick))
            {
                if (PlayerHUD.IsPaused)
                {
                    PlayerHUD.Pause(false);
                }
                else
                {
                    PlayerHUD.Pause(true);
                }
            }
        }
        void OpenTabMenu(bool open, bool close)
        {
        }
        #endregion


        #region CHARACTER LOGIC

        public void CalculateHealth()
        {
        }
        /// <summary>
        /// RPC entry point for dying. A second call is ignored once dead is set. In this body, the
        /// only action is that a character currently held by someone is dropped.
        /// </summary>
        [PunRPC]
        public virtual void Death()
        {
            if (dead) { return; }

            if (myCharacter != null)
            {
                Drop();
        
            }
        }

        /// <summary>
        /// Puts the character into the dead state. It opens the view to Takeover ownership, starts
        /// Respawn if the mode allows it for this type, ragdolls unless in a vehicle, empties the
        /// inventory, stops the AI and sounds, and turns the stance collider into an enabled
        /// trigger. The death event fires last, after this state is in place.
        /// </summary>
        protected void TrueDeath()
        {
            AllowInventorySwitching = true;

            if (phoView.IsMine)
            {
                stillControllingAfterDeath = true;
            }

            dead = true;
            stats.health = 0;
            phoView.OwnershipTransfer = OwnershipOption.Takeover;

            // Becomes Respawning even when no respawn coroutine starts. Only Respawn moves it to
            // Complete.
            respawnState = RespawnState.Respawning;

            if (GameMode.instance.AllowBabyRespawns && characterType == CharacterType.Baby)
            {
                StartCoroutine(Respawn());
            }
            else if (GameMode.instance.AllowDaddyRespawns && characterType == CharacterType.Daddy)
            {
                StartCoroutine(Respawn());
            }

            if(myVehicle == null)
            {
                ragdoll.Play(3f, false);
                PlaySound("Fall_Impact", false, null);
            }

            animController.SetTrigger("Death");
           
            inventory.RemoveAll();
            // Removes all constraints from the ragdoll root's rigidbody so the body moves freely
            // as a corpse.
            bodyParts.ragdollRoot.constraints = RigidbodyConstraints.None;
            myAI.Deactivate();

            GameManager.instance?.SetLastCharacterDied(this);
            StopObjectsSounds();

            stance.curCollider.gameObject.SetActive(true);
            stance.curCollider.isTrigger = true;
            stance.curCollider.enabled = true;

            onCharacterDied?.Invoke(this);

        }

        /// <summary>
        /// Bound to the break-free mini-game. It asks whoever controls this character to release
        /// it.
        /// </summary>
        private void BreakFreeFromController()
        {
            if (ControllingMe != null)
            {
                ControllingMe.SendBreakFreeControl(this);
            }
        }
        protected void RagdollDeath()
        {
            
        }

        public void OnOwnershipRequest(PhotonView targetView, Photon.Realtime.Player requestingPlayer)
        {
        }

        public void OnOwnershipTransfered(PhotonView targetView, Photon.Realtime.Player previousOwner)
        {
        }
        /// <summary>
        /// Does nothing when this type will respawn, when the dead body is no longer controlled
        /// locally, or when a game manager exists and the state is neither InGame nor GameOver.
        /// Otherwise it turns off this camera and creates a spectator at the camera's pose,
        /// optionally following toSpectate. It then moves the chat system to the spectator's HUD.
        /// </summary>
        private void SpectateNow(Character toSpectate = null)
        {
            if (GameMode.instance.AllowBabyRespawns && characterType == CharacterType.Baby || GameMode.instance.AllowDaddyRespawns && characterType == CharacterType.Daddy || !stillControllingAfterDeath)
            {
                return;
            }

            if (GameManager.instance && GameManager.instance.GetGameState() != GameManager.GameState.InGame && GameManager.instance.GetGameState() != GameManager.GameState.GameOver)
            {
                return;
            }

            cameras.Deactivate();
            stillControllingAfterDeath = false;

            Spectator spectator = Spectator.Create(linkedPartyMember, this, cameras.Camera.transform.position, cameras.Camera.transform.rotation, toSpectate);

            if (MobileControls.instance)
            {
                MobileControls.instance.SetSpectator(spectator);
            }
            

            chatSystem.Steal(spectator.HUD);
            spectator.SetChatSystem(chatSystem);

        }

        /// <summary>
        /// Whole seconds left, truncated and floored at zero. For example, 2.7 gives 2 and -0.1
        /// gives 0.
        /// </summary>
        public int RespawnTimeLeft
        {
            get
            {
                int i = (int)repsawnTimeRemaining;
                if (i < 0) return 0;

                return i;
            }
        }
        /// <summary>
        /// Counts down by frame time each frame. For example, a RespawnTime of 5 at 60 fps takes
        /// about 300 frames. Afterwards control is released. Only the client whose player is
        /// mainOwner, and only in game, turns off this camera and spawns a new baby or daddy with
        /// the cached team, id and cosmetics.
        /// </summary>
        protected IEnumerator Respawn()
        {
            repsawnTimeRemaining = GameMode.instance.RespawnTime;

            while (repsawnTimeRemaining > 0)
            {
                 repsawnTimeRemaining -= Time.deltaTime;

                yield return null;
            }

            stillControllingAfterDeath = false;
            respawnState = RespawnState.Complete;

            if (GameMode.InGame && mainOwner == PhotonNetwork.LocalPlayer)
            {
                cameras.GetCamera().gameObject.SetActive(false);
     
                if (characterType == CharacterType.Baby)
                {
                    GameMode.instance.SpawnBaby(team, playerId, SkinName, HatName, GlassesName, isBot);
                }
                else if (characterType == CharacterType.Daddy)
                {
                    GameMode.instance.SpawnDaddy(team, playerId, SkinName, HatName, GlassesName, isBot);
                }
            }
        }
        #region COLLISIONS
        public virtual void OnCharacterCollision(Collision col, CharacterColliderType colliderType)
        {
        }

        /// <summary>
        /// Waits one fixed step, then adds multiplier units per second of upward velocity. With the
        /// default 5, a rigidbody moving at 1 up leaves the step moving at 6 up.
        /// </summary>
        IEnumerator StairForce()
        {
            yield return fixedUpdateWait;
            GetRigidbody().velocity = GetRigidbody().velocity + (Vector3.up * multiplier);
        }
        #endregion
        #region MOVEMENT
        [PunRPC]
        public void Jump(Vector3 lookDir, Vector3 jumpForce)
        {
            movement.Jump(lookDir, jumpForce);
        }
        public void ChangeRoom(Room newRoom)
        {
            currentRoom = newRoom;
        }
        #endregion

        #region POWERUPS
        [PunRPC]
        public void RandomPowerUp()
        {
            switch (UnityEngine.Random.Range(1, 3))
            {
                case 1:
                    print("1");
                    break;
                case 2:
                    print("2");
                    break;
                case 3:
                    print("3");
                    break;
            }
        }
        #endregion
        #region CHARACTER NETWORK COMMANDS
        public void Shrug()
        {
            animController.SetTrigger("Shrug");
        }
        /// <summary>
        /// Only the owner can wave, and only 0.5 s after the last wave. Waves at t = 1.0 and t =
        /// 1.3 give only the first. A wave at 1.5 passes. Each accepted wave scores one party point
        /// and plays the animation on all clients.
        /// </summary>
        public void Wave()
        {
            if (phoView.IsMine && Time.time - lastWaveTime >= waveCooldown)
            {
                lastWaveTime = Time.time;
                GameMode.ScorePointPartyPoints(this, 1, "Hello!");

                phoView.RPC("Wave_RPC", RpcTarget.All, new object[] { });
            }
        }
        float waveCooldown = .5f;
        [PunRPC]
        public void Wave_RPC()
        {
            animController.SetTrigger("Wave");
        }
        [PunRPC]
        public void SetPlayerInfo(string playerName)
        {
        }

        
        #endregion


       public void SetDanger(bool danger)
       {
            if(danger != inDanger)
            {
                inDanger = danger;
            }
       }
       /// <summary>
       /// Duplicates are ignored. Adding or removing a zone re-runs CheckDanger.
       /// </summary>
       public void AddDangerZone(DangerZone dangerZone)
       {
            if (!dangerZones.Contains(dangerZone))
            {
                dangerZones.Add(dangerZone);
                CheckDanger();
            }
       }
       public void RemoveDangerZone(DangerZone dangerZone)
       {
            if (dangerZones.Contains(dangerZone))
            {
                dangerZones.Remove(dangerZone);
                CheckDanger();
            }
       }
        /// <summary>
        /// Only babies are touched, and they are set to not in danger. A daddy's inDanger keeps its
        /// value.
        /// </summary>
        public void CheckDanger()
        {
            if (characterType == CharacterType.Baby)
            {
                SetDanger(false);
            }
        }
        #region PHYSICS

        #region HEALTH
        /// <summary>
        /// Marked as an RPC, but only the owner applies it. Gains are also blocked by canLoseHealth
        /// or death. TreeBuff without FireBuff blocks any change. The amount is scaled by
        /// healthBoost and clamped to 0 to maxHealth. For example, health 30 with -40 at boost 0.5
        /// gives 10. Reaching 0 sends Death to all clients.
        /// </summary>
        [PunRPC]
        public virtual void ChangeHealth(float amount, int characterIdDamager = -1)
        {
            if (!phoView.IsMine) { return; }

            if (!canLoseHealth) { return; }

            if (dead) { return; }

            if (buffManager.ContainsBuff(typeof(TreeBuff)) && !buffManager.ContainsBuff(typeof(FireBuff))) { return; }

            amount *= healthBoost;

            stats.health += amount;
            stats.health = Mathf.Clamp(stats.health, 0, stats.maxHealth);

            if (characterType == CharacterType.Baby && amount < 0)
            {
                // Damage taken by a baby is logged to the profile as an integer, so -2.7 records
                // 2.
                linkedPartyMember.GameSaveData.profileSave.AddToStat(linkedPartyMember, ProfileSave.StatId.Damage_Taken, (int)Mathf.Abs(amount));
            }

            if (stats.health <= 0 && phoView.IsMine && !dead)
            {
                phoView.RPC("Death", RpcTarget.All);
            }
        }
        /// <summary>
        /// Applies the fire buff for the given time if absent. If it is already running, the
        /// existing buff's lifetime is changed to the given time.
        /// </summary>
        [PunRPC]
        public void SetOnFire(float time)
        {
            if (!buffManager.ContainsBuff(typeof(FireBuff)))
            {
                buffManager.Buff(fireBuff, time);
            }
            else
            {
                buffManager.GetPooledBuff(typeof(FireBuff)).ChangeLifetime(time);
            }
        }
        /// <summary>
        /// Sets both the cap and the current health, so the character starts full.
        /// </summary>
        public void SetHealth(int maxHealth)
        {
            stats.maxHealth = maxHealth;
            stats.health = maxHealth;
        }
        #endregion
        #region ENERGY
        /// <summary>
        /// Not limited to the owner. canLoseEnergy blocks gains as well as losses. The result is
        /// scaled by energyBoost and clamped to 0 to 100.
        /// </summary>
        public void ChangeEnergy(float amount)
        {
            if (!canLoseEnergy) { return; }

            amount *= energyBoost;

            stats.Energy += amount;
            stats.Energy = Mathf.Clamp(stats.Energy, 0, 100);
        }
        #endregion
        #region Sickness

        /// <summary>
        /// After scaling by sicknessBoost, amounts of magnitude 1 or more apply at once. Smaller
        /// amounts are queued in stats. For example, 0.4 at boost 2 gives 0.8, which is queued,
        /// while 0.6 at boost 2 gives 1.2, which is applied and clamped to 0 to 100.
        /// </summary>
        public void ChangeSickness(float amount)
        {
            if (!canGetSick) { return; }

            amount *= sicknessBoost;

            if (amount >= 1 || amount <= -1)
            {
                stats.sickness += amount;
                stats.sickness = Mathf.Clamp(stats.sickness, 0, 100);
                SetSicknessFloat();
            }
            else
            {
                stats.AddToPendingSicknessForTick(amount);
            }
        }
        #endregion

        /// <summary>
        /// Restarts the face blend from the current expression toward half the sickness fraction.
        /// Sickness 60 gives a level of 0.6 and a target of 0.3.
        /// </summary>
        public void SetSicknessFloat()
        {
            sicknessExpressionT = 0;
            previousSicknessExpression = currentSicknessExpression;
            sicknessLevel = stats.sickness * .01f;
            targetSicknessExpression = sicknessLevel * .5f;
        }

        /// <summary>
        /// Called from ItemUpdate. The blend factor grows by frame time, so each blend lasts about
        /// one second and then stops updating the animator.
        /// </summary>
        private void InterpolateSicknessExpression()
        {
            if (sicknessExpressionT >= 1) { return; }

            sicknessExpressionT += Time.deltaTime;
            currentSicknessExpression = Mathf.Lerp(previousSicknessExpression, targetSicknessExpression, sicknessExpressionT);
            animController.SetFloat(SICKNESS_FLOAT, currentSicknessExpression);

        }
        #endregion

      

        #region HELPER FUNCTIONS
        /// <summary>
        /// Pause applies only to the live owner or to a dead body still under local control. Bots,
        /// and characters without a HUD, report not paused. Otherwise an open pause menu or tab
        /// menu counts as paused.
        /// </summary>
        public bool IsPaused()
        {
            if ((phoView.IsMine && !dead) || (dead && stillControllingAfterDeath))
            {
                if (isBot) { return false; }

                if (PlayerHUD == null) { return false; }

                return PlayerHUD.PauseMenu.WELVERENMenu.IsOpen || PlayerHUD.TabMenu_Panels.IsOpen;
            }
            else
            {
                return false;
            }
        }
    
        public int GetTeam()
        {
            return team;
        }
        public bool IsBot()
        {
            return isBot;
        }
        #endregion

        #region CONTROL BUBBLES

        [PunRPC]
        public void Punch()
        {
            // Plays the punch on every client. The hand trigger is armed in Knockout mode when one
            // is attached.
            animController.SetTrigger("RightPunch");

            if (handTrigger != null)
            {
                handTrigger.ActivateTrigger(HandTrigger.Type.Knockout);
            }
        }
        #endregion

        /// <summary>
        /// True whenever the view's owner differs from the owner recorded in Start. This includes
        /// any ownership change, such as a takeover after TrueDeath.
        /// </summary>
        public bool OwnerHasQuit()
        {
            return !(mainOwner == phoView.Owner);
        }

        /// <summary>
        /// Forwards the sync flag to the IK controller's animation rotation only. The base version
        /// is not called.
        /// </summary>
        public override void SetTransformSyncState(bool state)
        {
            
            iKController.SyncAnimRotation(state);
        }

        [PunRPC]
        public void TriggerAnimation(string animation)
        {
            animController.SetTrigger(animation);
        }
        [PunRPC]
        protected virtual void PerformItemAction(int performerId, int itemId)
        {

        }

        #endregion
        #region EVENTS
        /// <summary>
        /// AddCallbackTarget registers this object for the Photon callback interfaces it
        /// implements, such as IOnEventCallback and IPunOwnershipCallbacks. OnDisable undoes this.
        /// </summary>
        public void OnEnable()
        {
            if (isBot)
            {
                // Disabling runs OnDisable at once, so a bot is not listed: a destroyed bot would
                // otherwise stay in activeCharacters.
                enabled = false;
                return;
            }

            activeCharacters.Add(this);
            PhotonNetwork.AddCallbackTarget(this);
        }

        public void OnDisable()
        {
            activeCharacters.Remove(this);
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        public virtual void OnEvent(ExitGames.Client.Photon.EventData eventData)
        {
        }

        public void SetRoom(Room room)
        {
            currentRoom = room;
        
        }

        public Room GetCurrentRoom()
        {
            return currentRoom;
        }
        #endregion
        #region OVERIDDEN METHODS

        /// <summary>
        /// Writes isKinematic only when it would change.
        /// </summary>
        public override void SetKinematic(bool state)
        {
            if(state == GetRigidbody().isKinematic)
            {
                return;
            }

            GetRigidbody().isKinematic = state;
        }
        #endregion
        public void DeactivateColliders()
        {
        }

        #region AI SPECIFIC METHODS

        /// <summary>
        /// The step is scaled by 1/distance × 0.5, so the move takes about 2 × distance seconds.
        /// For example, 3 m takes about 6 s. The walking integer is set for the whole move and
        /// reset to 0 at the end.
        /// </summary>
        public virtual IEnumerator MoveToSpot(Transform location)
        {
            float enterTimer = 0f;
            Vector3 startPos = transform.position;
            Quaternion startRot = transform.rotation;

            animController.SetInteger(StaticStrings.WALKING, 1);

            float startDis = Vector3.Distance(startPos, location.position);
            float lerpMultiplier = 0.5f;
            while (enterTimer < 1f)
            {
                yield return null;
                enterTimer += (Time.deltaTime / startDis) * lerpMultiplier;
                transform.position = Vector3.Lerp(startPos, location.position, enterTimer);
                transform.rotation = Quaternion.Lerp(startRot, location.rotation, enterTimer);
            }

            animController.SetInteger(StaticStrings.WALKING, 0);
        }
        public void PlayAnimation(string animation)
        {
            animController.SetTrigger(animation);
        }
        #endregion
        #region INVENTORY COMMANDS

        [PunRPC]
        public void ForceDropItem()
        {
            if (inventory.curItem)
            {
                inventory.curItem.Drop();
            }
        }
        #endregion

        /// <summary>
        /// Turns off this character's cameras and, if a HUD was created, hides and resets it.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            cameras.Deactivate();
            if(characterUI != null)
            {
                characterUI.gameObject.SetActive(false);
                characterUI.Reset();
            }
         
        }

        #region ANIMATION METHOD CALLS
        public void ChildTransformsToBodyParts()
        {
            // The true argument includes inactive children, so disabled attachments are also moved
            // onto the body parts.
            ChildMeToBodyPart[] bodyPart = GetComponentsInChildren<ChildMeToBodyPart>(true);

            foreach (var item in bodyPart)
            {
                item.Child(iKController, animController.GetAnim());
            }
            iKController.SetEatTarget();
        }
        #endregion
        /// <summary>
        /// Duplicates are ignored. New entries go to the front of the list.
        /// </summary>
        public void AddInteractable(Interactable i)
        {
            if (!interactables.Contains(i))
            {
                interactables.Insert(0, i);
            }
        }
        public void RemoveInteractable(Interactable i)
        {
            if (interactables.Contains(i))
            {
                interactables.Remove(i);
            }
        }
        public List<Interactable> GetInteractables()
        {
            return interactables;
        }
        public void Stabbed(Item item)
        {
            phoView.RPC("Stabbed", RpcTarget.All, new object[] { item.phoView.ViewID });
        }

        [PunRPC]
        public void Tripped()
        {
            // Trips the character by applying the ragdoll's tripped buff for 0.1 s.
            buffManager.Buff(ragdoll.trippedBuff, .1f);
        }

        [PunRPC]
        public void RagdollOthersForce(float time, Vector3 force)
        {
            ragdoll.PlayWithForce(time, force, true, false);
        }

        /// <summary>
        /// Loads the buff by name from Resources under "Buffs/". The lifetime is scaled by
        /// intialBuffduration, so the default of 1 leaves it unchanged.
        /// </summary>
        [PunRPC]
        public void Buff(string BuffName, float lifeTime)
        {
            string buffPath = "Buffs/" + BuffName;
            Debug.Log("LOADING BUFF: " + buffPath);
            Buff buff = Resources.Load<Buff>(buffPath);
            buffManager.Buff(buff, lifeTime * intialBuffduration);
        }

        /// <summary>
        /// Frame time scaled by animator speed. An animator at 0.5 speed halves it.
        /// </summary>
        public float GetCharacterDeltaTime()
        {
            return Time.deltaTime * animController.GetAnimatorSpeed();
        }


      

        public void SetUpInSmoke()
        {
            upInSmoke = true;
        }

        /// <summary>
        /// Save data exists only on the owning client. Other clients get null.
        /// </summary>
        public GameSaveData GetLinkedSaveData()
        {
            if (!phoView.IsMine) { return null; }

            return saveData;
        }

        /// <summary>
        /// No gravity while ragdolling or in a vehicle. Acceleration is gravityPower ×
        /// gravityMultiplier × clamp(speed × 0.25, 1, 10). With the defaults: at speed 2 it is
        /// -9.81, at 20 it is -49.05, and at 60 it is capped at -98.1.
        /// </summary>
        public void ApplyGravity(float gravityPower)
        {
            if (ragdoll.GetRagdollState() != Ragdoll.RagdollState.Ragdolling && myVehicle == null)
            {

             
                GetRigidbody().AddForce(0, (gravityPower * gravityMultiplier) * Mathf.Clamp(GetRigidbody().velocity.magnitude * .25f,1f, 10f), 0, ForceMode.Acceleration);
            }
        }
        public virtual void OnGameEnded()
        {

        }

        protected override void DestroyItem()
        {

        }
        /// <summary>
        /// FixedUpdateDetectableState turns off the rigidbody's own gravity, so this value is the
        /// gravity the body gets.
        /// </summary>
        [Foldout("Character Properties", false), SerializeField] float gravityPower = -9.81f;
        /// <summary>
        /// Hides the puppet master, then scales the hips bone to zero over 1/speed seconds, so the
        /// default 4 takes 0.25 s. The rigidbody is then made kinematic.
        /// </summary>
        public override IEnumerator Shrink(float speed = 4, Transform transformPoint = null)
        {
            ragdoll.puppetMaster.gameObject.SetActive(false);
            float timer = 0;
            Transform toShrink = animController.GetBone(HumanBodyBones.Hips);
            Vector3 startScale = toShrink.transform.localScale;

            while (timer < 1)
            {
                timer += Time.deltaTime * speed;
                toShrink.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, timer);
                yield return null;
            }
            GetRigidbody().isKinematic = true;

           
        }

        [PunRPC]
        public void PlayHitEffect(Vector3 position)
        {
            effector.PlayHitEffectRPC(position);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;

            movement.DrawSpheres();
        }

        public void SetCanEat(bool state)
        {
            canEat = state;
        }

        public void SetCanDrink(bool state)
        {
            canDrink = state;
        }
        public void SetCanDetect(bool state)
        {
            canDetect = state;
        }
        /// <summary>
        /// Only the client whose player is the sender broadcasts the forced ragdoll, so it is sent
        /// once.
        /// </summary>
        public void SendRagdollForced(Photon.Realtime.Player sender, float time, Vector3 force)
        {
            if(sender.IsLocal)
            {
                phoView.RPC("RagdollForced", RpcTarget.All, new object[] { time, force });
            } 
        }
        [PunRPC]
        public void RagdollForced(float time, Vector3 force)
        {
            // Records the RPC duration on the ragdoll before playing it with the given force.
            ragdoll.SetWasRPCed(time);

            ragdoll.PlayWithForce(time, force, false, true);
        }

        public FJiggling_Active GetJiggler()
        {
            return jiggler;
        }

        /// <summary>
        /// Runs on every client. It instantiates the item from its Resources path and gives it the
        /// view id the caller allocated, so all copies share one id. PickUp is deferred a frame so
        /// the new item's Start has run first.
        /// </summary>
        [PunRPC]
        public void SIFM(string prefabPath, int photonId)
        {
            Item asset = Resources.Load<Item>(prefabPath);
            if (asset == null)
            {
                Debug.LogError("Error. Could not load resource for item");
                return;
            }
            Item moveItem = Instantiate(asset);
            moveItem.GetComponent<PhotonView>().ViewID = photonId;
            StartCoroutine(FrameWaitForPickup(moveItem));
        }
        private IEnumerator FrameWaitForPickup(Item i)
        {
            yield return null;
            i.PickUp(phoView.ViewID);
        }
        /// <summary>
        /// Owner only. When the inventory is full and an item is held, that item is dropped first.
        /// A view id is allocated for the local actor and sent with the prefab path so every client
        /// creates the same networked item.
        /// </summary>
        public void SpawnItemIntoInventory(Item_Resources_Data data)
        {
            if (!phoView.IsMine) { return; }

            if (data == null)
            {
                Debug.LogError("Error. Tried to null item data");
                return;
            }

            if (inventory.IsFull())
            {
                if (inventory.curItem != null)
                {
                    inventory.curItem.Drop();
                }
            }

            int id = PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber);
            phoView.RPC("SIFM", RpcTarget.All, new object[] { data.prefabPath, id });
        }
        /// <summary>
        /// After base scaling, the ragdoll root eases toward ScaleModifier on all axes, covering
        /// ScaleSpeed × frame time of the gap each frame.
        /// </summary>
        protected override void UpdateScaling()
        {
            base.UpdateScaling();
            ragdollScaleVector.Set(ScaleModifier, ScaleModifier, ScaleModifier);
            ragdoll.puppetMaster.transform.localScale = Vector3.Lerp(ragdoll.puppetMaster.transform.localScale, ragdollScaleVector, ScaleSpeed * Time.deltaTime);
        }
     

        public void AllowDeath(bool canDie)
        {
            this.canDie = canDie;
        }

        public void SetCanLoseHealth(bool canLoseHealth)
        {
            this.canLoseHealth = canLoseHealth;
        }
        public void SetCanLoseEnergy(bool canLoseEnergy)
        {
            this.canLoseEnergy = canLoseEnergy;
        }
        public void SetCanGetSick(bool canGetSick)
        {
            this.canGetSick = canGetSick;
        }
        public void SetCanLoseOxygen(bool canLoseOxygen)
        {
            this.canLoseOxygen = canLoseOxygen;
        }
        /// <summary>
        /// In free-for-all, a character is only on its own side. Otherwise team numbers are
        /// compared, so two characters with team -1 also match.
        /// </summary>
        public bool SameTeam(Character c)
        {
            if (GameMode.instance.Settings.Options.IsFreeForAll)
            {
                return c == this;
            }
            else
            {
                return team == c.team;
            }
        }

        [PunRPC]
        public void UseSkinAbility()
        {
            MySkinScript.UseSkinAbility();
        }
        [PunRPC]
        public void CancelSkinAbility()
        {
            MySkinScript.CancelSkinAbility();
        }

        /// <summary>
        /// Also moves the first ragdoll muscle, so the physical body follows the teleport.
        /// </summary>
        public override void SetPosition(Vector3 position)
        {
            base.SetPosition(position);
            ragdoll.puppetMaster.muscles[0].transform.position = position;
        }

        /// <summary>
        /// While the ragdoll plays, the first muscle's position stands for the character's
        /// position, because the root transform stays behind.
        /// </summary>
        public override Vector3 GetPosition()
        {
            if (ragdoll.IsPlaying()) { return ragdoll.puppetMaster.muscles[0].transform.position; }
            return base.GetPosition();
        }


        /// <summary>
        /// Prefers the first ragdoll muscle when all links to it exist. Otherwise it falls back to
        /// this transform.
        /// </summary>
        public override Transform Center()
        {
            if(ragdoll.puppetMaster != null && ragdoll.puppetMaster.muscles[0] != null && ragdoll.puppetMaster.muscles[0].transform != null)
            {
                return ragdoll.puppetMaster.muscles[0].transform;
            }

            return transform;
        }
        public override void SetRoomAsParent()
        {
            transform.parent = HierarchyManager.Characters;
        }

        /// <summary>
        /// Bound in Start to the break-free mini-game. Only the owner broadcasts the escape.
        /// </summary>
        private void BreakFreeFromHugger()
        {
            if (phoView.IsMine)
            {
                phoView.RPC("BreakFreeFromHugger_RPC", RpcTarget.All);
            }
        }
        /// <summary>
        /// The hugger loses all its energy and is ragdolled for 5 s with a push of 7.5 backward
        /// from its camera's forward. The hug link is cleared, and Drop runs even when no hugger
        /// was set.
        /// </summary>
        [PunRPC]
        public void BreakFreeFromHugger_RPC()
        {
            if(CharacterHuggingMe)
            {
                CharacterHuggingMe.stats.Energy = 0;

                if (CharacterHuggingMe)
                {
                    CharacterHuggingMe.ragdoll.PlayWithForce(5f, -CharacterHuggingMe.cameras.GetCurrentForwardVector() * 7.5f, true, true);
                }

                CharacterHuggingMe = null;
            }
            Drop();
        }
        protected override void EnteredRoom(Room room)
        {
            
        }

        protected override void ExitedRoom(Room room)
        {
           
        }

        /// <summary>
        /// Owner only. A 0.25-radius sphere at Center finds room colliders on layer 31. Every hit's
        /// room registers the character, and the first hit sets the current room. If that hit has
        /// no RoomOcclusion, the current room becomes null. With no hits the room is cleared.
        /// </summary>
        private void CastForRooms()
        {
            if(phoView.IsMine)
            {
                int amt = Physics.OverlapSphereNonAlloc(Center().position, .25f, roomOcclusionResults, 1 << ROOM_OCCLUSION_LAYER);

                for (int i = 0; i < amt; i++)
                {
                    RoomOcclusion ro = roomOcclusionResults[i].GetComponentInParent<RoomOcclusion>();

                    Room room = null;

                    if (ro != null)
                    {
                        ro.AddCharacter(this);
                        room = ro.GetComponent<Room>();
                    }
                    else
                    {
                        Debug.LogError(roomOcclusionResults[i].gameObject.name);
                    }
                    if (i == 0)
                    {
                        SetCurrentRoom(room);
                    }
                }
                if (amt == 0)
                {
                    SetCurrentRoom(null);
                }

            }
        }
        /// <summary>
        /// Only under None or Sunny weather: going into an outdoor room from an indoor room or none
        /// starts the outdoor ambience. Going into an indoor room from outdoors or none stops it.
        /// Daytime uses the day events, any other time uses the night events. A null room skips the
        /// sounds and goes straight to the base.
        /// </summary>
        protected override void SetCurrentRoom(Room room)
        {
            if (room != null)
            {
                if (CurrentRoom == null || CurrentRoom.Type != Room.RoomType.Outdoor)
                {
                    if (room.Type == Room.RoomType.Outdoor)
                    {
                        if (GameMode.instance.Settings.MapOptions.timeOfDay == TimeOfDay_Data.TimeOfDay.Daytime)
                        {
                            if (GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.None || GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.Sunny)
                            {
                                PlaySound(outdoorAmbienceStart, false, null);
                            }
                        }
                        else
                        {
                            if (GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.None || GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.Sunny)
                            {
                                PlaySound(outdoorNightTimeAmbienceStart, false, null);
                            }
                        }
                    }
                }
                if (CurrentRoom == null || CurrentRoom.Type == Room.RoomType.Outdoor)
                {
                    if (room.Type != Room.RoomType.Outdoor)
                    {
                        if (GameMode.instance.Settings.MapOptions.timeOfDay == TimeOfDay_Data.TimeOfDay.Daytime)
                        {
                            if (GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.None || GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.Sunny)
                            {
                                PlaySound(outdoorAmbienceStop, false, null);
                            }
                        }
                        else
                        {
                            if (GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.None || GameMode.instance.Settings.MapOptions.weather == Weather.WeatherType.Sunny)
                            {
                                PlaySound(outdoorNightTimeAmbienceStop, false, null);
                            }
                        }
                    }
                }
            }

            base.SetCurrentRoom(room);
        }

        /// <summary>
        /// While the ragdoll plays, every muscle is made non-kinematic and pushed, and the first
        /// muscle gets the force once more after the loop. Otherwise the force goes to the main
        /// rigidbody.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode forceMode)
        {
            if (ragdoll.IsPlaying())
            {
                for (int i = 0; i < ragdoll.puppetMaster.muscles.Length; i++)
                {
                    ragdoll.puppetMaster.muscles[i].rigidbody.isKinematic = false;
                    ragdoll.puppetMaster.muscles[i].rigidbody.AddForce(force, forceMode);
                }

                ragdoll.puppetMaster.muscles[0].rigidbody.AddForce(force, forceMode);
            }
            else
            {
                Rigidbody.AddForce(force, forceMode);
            }
        }

        public Vector3 GetShootPoint()
        {
            // A point 10 units ahead of the camera along the cameras' forward vector.
            return cameras.Camera.transform.position + cameras.forwardVector * 10;
        }


        #region DAD CHARACTER HOLDING

        public Character CharacterHuggingMe { get { return p_characterHuggingMe; } set
            {
                p_characterHuggingMe = value;
            }
        }


        #endregion

        #region INTERACTABLE METHODS

        protected override void UpdateDetectableState(bool isMine)
        {
        }

        /// <summary>
        /// Order matters. First the link to the holder is undone: its held reference, feed event
        /// subscription, moveable slot and inventory entry. Then the character is marked dropped
        /// and made detectable again, its colliders return to it, and the holder is cleared, which
        /// can start spectating for a dead body. Finally the ragdoll goes to layer 12, the
        /// character to layer 21, physics is resumed, and the body is stood upright.
        /// </summary>
        [PunRPC]
        public override void Drop()
        {
            CharacterHuggingMe = null;
            ragdoll.puppetMaster.transform.parent = HierarchyManager.PlayerObjects;
            transform.parent = HierarchyManager.PlayerObjects;
            if (myCharacter)
            {
                myCharacter.characterImHolding = null;
                myCharacter.animController.animatorEventHandler -= myCharacter.HandleAnimationEvents;
                myCharacter.inventory.SetMoveable(null);
                if (myCharacter.inventory.HasItem(this))
                {
                    myCharacter.inventory.RemoveItem(this);
                }
            }
            dropState = DropType.Dropped;

            SetDetectionCollidersActive(true);

            colliders.ChangeParent(transform);

            SetCharacter(null);

            // A disabled item gets no colliders or meshes back.
            if (GetItemState() != ItemState.DISABLED)
            {
                colliders.Activate();
                meshControl.ActivateMeshes();
            }

            ragdoll.puppetMaster.transform.parent = HierarchyManager.PlayerObjects;
            ragdoll.puppetMaster.muscles[0].rigidbody.isKinematic = false;
            ragdoll.puppetMaster.gameObject.SetLayerRecursively(12);
            SetLayers(21);
            SetStateDetectable();

            SetKinematic(false);
            ragdoll.puppetMaster.gameObject.SetActive(true);

            // Keeps only the yaw, so the dropped character stands upright facing the same way.
            transform.rotation = Quaternion.Euler(new Vector3(0, transform.eulerAngles.y, 0));
            transform.parent = HierarchyManager.PlayerObjects;
        }

        public override void Detected(Character c)
        {

        }

        /// <summary>
        /// A dead body with a party member starts spectating whenever its holder changes. It
        /// spectates the new holder, or no one after a drop.
        /// </summary>
        protected override void SetCharacter(Character myCharacter)
        {
            base.SetCharacter(myCharacter);

            if (dead && linkedPartyMember != null)
            {
                SpectateNow(myCharacter);
            }
        }
        /// <summary>
        /// A character in a vehicle is taken out of it before the base interaction runs.
        /// </summary>
        public override void Interact(Character interactor)
        {
            if (myVehicle)
            {
                myVehicle.ExitVehicle(true);
            }

            base.Interact(interactor);
        }

        public override void InteractSecondary(Character character)
        {
            Interact(character);

            CharacterHuggingMe = character;
        }

        /// <summary>
        /// Three cases. A dead body goes into the holder's right hand with the Eat, Drop and Throw
        /// controls. A hugged character aims the left-hand IK at its head. A living carried
        /// character briefly ragdolls, sits in the holder's left hand turned 90° on Y and Z with no
        /// controls, and, if not hugged, starts the holder's FeedBaby animation when the holder's
        /// item is a feedable Edible.
        /// </summary>
        protected override void EnterHeldState()
        {
            hugTimer = 0;
            if (CharacterHuggingMe)
            {
                leftHandTarget = bodyParts.ragdollHead.transform;
            }
            else
            {
                leftHandTarget = null;
            }

            if (dead)
            {
                base.EnterHeldState();

                bodyParts.ragdollRoot.isKinematic = true;
                ragdoll.puppetMaster.transform.parent = myCharacter.bodyParts.rightHandHoldPos;


                myCharacter.characterImHolding = this;

                ragdoll.puppetMaster.transform.localPosition = Vector3.zero;
                ragdoll.puppetMaster.transform.localRotation = Quaternion.identity;

                SetItemControls(itemControl);
                SetItemControlMessages(deadMessages);
            }
            else
            {
                ragdoll.Play(.5f, false);
                bodyParts.ragdollRoot.isKinematic = true;

                myCharacter.characterImHolding = this;
                transform.parent = myCharacter.bodyParts.leftHandHoldPos;
                ragdoll.puppetMaster.transform.parent = myCharacter.bodyParts.leftHandHoldPos;

                ragdoll.puppetMaster.transform.localPosition = Vector3.zero;
                ragdoll.puppetMaster.transform.localRotation = Quaternion.identity;
                transform.localPosition = Vector3.zero;

                transform.localRotation = Quaternion.identity;
                transform.localRotation *= Quaternion.Euler(0, 90f, 90f);

                SetItemControls(null);
                SetItemControlMessages(null);
          

                if (CharacterHuggingMe == null)
                {

                    if (myCharacter.inventory.curItem != null)
                    {
                        if (myCharacter.inventory.curItem is Edible)
                        {
                            if ((myCharacter.inventory.curItem as Edible).CanFeedToBaby)
                            {
                                feedingMe = myCharacter.inventory.curItem as Edible;
                                myCharacter.animController.SetTrigger("FeedBaby");
                            }
                        }
                    }

                    // HandleAnimationEvents then runs on the holder. Drop removes this
                    // subscription.
                    myCharacter.animController.animatorEventHandler += myCharacter.HandleAnimationEvents;
                }
            }
        }
        /// <summary>
        /// Re-parents every frame. While hugged, the character drops itself when its view owner has
        /// changed or the hugger starts ragdolling, and shows the Drop prompt once hug_length has
        /// passed and no prompt is set. Dead or hugged characters sit at the right hand. Carried
        /// ones are set to the left-hand pose with the 90° turn.
        /// </summary>
        protected override void UpdateHeldState()
        {
            if (CharacterHuggingMe)
            {

                if(mainOwner != phoView.Owner)
                {
                    Drop();
                    return;
                }
                if (CharacterHuggingMe.ragdoll.IsPlaying())
                {
                    Drop();
                    return;
                }

                hugTimer += Time.deltaTime;
                if (hugTimer >= hug_length)
                {
                    if (ControlMessages == null)
                    {
                        SetItemControlMessages(new string[] { "Drop"});
                        SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.Drop});
                    }
                }
            }

            if (dead || CharacterHuggingMe)
            {
                ragdoll.puppetMaster.transform.parent = myCharacter.bodyParts.rightHandHoldPos;
                ragdoll.puppetMaster.transform.localPosition = Vector3.zero;
                ragdoll.puppetMaster.transform.localRotation = Quaternion.identity;

                transform.parent = myCharacter.bodyParts.rightHandHoldPos;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
            else
            {
                ragdoll.puppetMaster.transform.parent = myCharacter.bodyParts.leftHandHoldPos;
                ragdoll.puppetMaster.transform.localPosition = Vector3.zero;
                ragdoll.puppetMaster.transform.localRotation = Quaternion.identity;

                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localRotation *= Quaternion.Euler(0, 90f, 90f);
            }

            base.UpdateHeldState();
            // The ragdoll root is kept kinematic and zeroed after the base update, so the body
            // stays pinned to the hand.
            bodyParts.ragdollRoot.isKinematic = true;
            ragdoll.SetLocalPosition(Vector3.zero);
        }

        protected override void UpdateBeingThrown()
        {

            base.UpdateBeingThrown();
            // The ragdoll root stays kinematic while thrown, after the base update runs.
            bodyParts.ragdollRoot.isKinematic = true;

        }

        /// <summary>
        /// Only a dead body reacts to the action button as an item.
        /// </summary>
        public override void ActionDown()
        {
            if (dead)
            {
                base.ActionDown();
            }
        }
        public override void ChildToHand()
        {
        }

        /// <summary>
        /// A living carried character's collider holder goes to the holder's ragdoll left hand,
        /// offset by the negated holdPos local position when holdPos is set.
        /// </summary>
        public override void ChildCollidersToRagdollHand()
        {
            if (dead)
            {
                base.ChildCollidersToRagdollHand();
            }
            else
            {
                colliders.colliderHolder.parent = myCharacter.bodyParts.ragdollLeftHand.transform;
                colliders.colliderHolder.localRotation = Quaternion.identity;
                colliders.colliderHolder.localPosition = Vector3.zero - (holdPos != null ? holdPos.localPosition : Vector3.zero);
            }
        }
        public override bool IsDetectableByCharacter(Character detector)
        {
            if (dead)
            {
                Debug.Log("IS DETECTABLE; " + base.IsDetectableByCharacter(detector));
                return (base.IsDetectableByCharacter(detector));
            }
            else
            {
                return base.IsDetectableByCharacter(detector) && !dead;
            }
        }
        /// <summary>
        /// Handle when animation calls a method, right now only setting state for feeding when animation  is finished.
        /// </summary>
        /// <param name="animationEvent"></param>
        public void HandleAnimationEvents(AnimationEvent animationEvent)
        {
            // Runs on the holder. characterImHolding is the fed character, and its feedingMe was
            // chosen in EnterHeldState. It is told it ate using the fed character's view id, and
            // is then cleared.
            if (animationEvent.stringParameter == "FeedBaby")
            {
                characterImHolding.feedingMe.Ate(characterImHolding.phoView.ViewID);
                characterImHolding.feedingMe = null;
            }
        }
        public override void ThrowButtonDown()
        {
            if (dead)
            {
                base.ThrowButtonDown();
            }
        }
        /// <summary>
        /// A hugged character can drop only after hug_length seconds. Otherwise only a dead body
        /// uses the base drop.
        /// </summary>
        public override void DropButtonDown()
        {
            if (CharacterHuggingMe && hugTimer >= hug_length)
            {
                Drop();
            }
            else
            {
                if (dead)
                {
                    base.DropButtonDown();
                }
            }
        }
        /// <summary>
        /// Replaces the base entry. The ragdoll is detached to the player objects and its root made
        /// dynamic on layer 12, with gravity off while it is pulled toward the drop point.
        /// ExitBeingDroppedState turns gravity back on.
        /// </summary>
        protected override void EnterBeingDroppedState()
        {
            ragdoll.puppetMaster.transform.parent = HierarchyManager.PlayerObjects;
            ragdoll.puppetMaster.muscles[0].rigidbody.isKinematic = false;
            
            ragdoll.puppetMaster.gameObject.SetLayerRecursively(12);

            ragdoll.DisableGravity();

        }
        /// <summary>
        /// Gravity is off for the whole moved state and restored in ExitBeingMovedState.
        /// </summary>
        protected override void EnterBeingMovedState()
        {
            base.EnterBeingMovedState();
            ragdoll.DisableGravity();
        }
        protected override void ExitBeingDroppedState()
        {
            base.ExitBeingDroppedState();
            ragdoll.EnableGravity();
        }

        protected override void ExitBeingMovedState()
        {
            base.ExitBeingMovedState();
            ragdoll.EnableGravity();
        }


        /// <summary>
        /// Dead bodies and hugged characters go into the holder's inventory. Carried living
        /// characters do not.
        /// </summary>
        public override bool AddToInventoryOnPickup()
        {
            if (dead || CharacterHuggingMe)
            {
                return true;
            }

            return false;
        }



        [PunRPC]
        protected override void ThrowItem(Vector3 target)
        {
            base.ThrowItem(target);

            // Normalizes the target vector, so the extra ragdoll push has magnitude 10 whatever
            // the vector's length.
            ragdoll.AddForce(target.normalized * 10f,true);
        }
        /// <summary>
        /// When a dead body becomes the selected item, its animator is shown and its first muscle
        /// is frozen at the hold pose.
        /// </summary>
        public override void ItemSelect()
        {
            if (dead)
            {
                base.ItemSelect();
                animController.gameObject.SetActive(true);
                ragdoll.puppetMaster.muscles[0].rigidbody.isKinematic = true;
                ragdoll.puppetMaster.muscles[0].rigidbody.transform.localEulerAngles = localEulerOffset;
                ragdoll.puppetMaster.muscles[0].rigidbody.transform.localPosition = holdOffset;
            }
        }

        /// <summary>
        /// When a parented dead body is put away, its puppet and animator are hidden. ItemSelect
        /// shows them again.
        /// </summary>
        public override void ItemDeselect()
        {
            
            if (dead)
            {
                base.ItemDeselect();
                if (transform.parent != null)
                {
                    Debug.Log("MY DAD IS" , transform.parent.gameObject);
                    ragdoll.puppetMaster.gameObject.SetActive(false);
                    animController.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// After the scale animation, the puppet is shown again and the first muscle is frozen at
        /// the hold pose.
        /// </summary>
        public override void OnItemScaleComplete()
        {
            base.OnItemScaleComplete();
            ragdoll.puppetMaster.gameObject.SetActive(true);
             ragdoll.puppetMaster.muscles[0].rigidbody.isKinematic = true;
            ragdoll.puppetMaster.muscles[0].rigidbody.transform.localEulerAngles = localEulerOffset;
            ragdoll.puppetMaster.muscles[0].rigidbody.transform.localPosition = holdOffset;
        }



        [PunRPC]
        public override void Ate(int characterId)
        {
            // After the base handling, colliders are turned off and the previous holder is
            // restored as myCharacter.
            base.Ate(characterId);

            colliders.Deactivate();
            myCharacter = lastCharacter;
        }

        /// <summary>
        /// Restarts the three-second undetectable timer and takes the character out of any vehicle.
        /// </summary>
        protected override void EnterUndetectableState()
        {
            base.EnterUndetectableState();
            undetectableTimer = 0;

            if (myVehicle != null)
            {
                myVehicle.ExitVehicle(true);
            }
        }
        /// <summary>
        /// After undetectableLength (3 s) the character becomes detectable again.
        /// </summary>
        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();

            undetectableTimer += Time.deltaTime;

            if (undetectableTimer >= undetectableLength)
            {
                SetStateDetectable();
            }
        }

        /// <summary>
        /// Does nothing unless canBeDestroyed. Over 1/speed seconds the character spins at 49° per
        /// second about the given axis, moves to the target, and shrinks its mesh holder, or each
        /// mesh if there is none. It then turns kinematic and disables itself.
        /// </summary>
        public override IEnumerator ShrinkAndSpin(float speed, Vector3 direction, Transform targetPoint)
        {
            if (!canBeDestroyed) { yield break; }

            float timer = 0;
            SetRoomAsParent();
            Vector3 meshHolderStartScale = Vector3.one;
            Vector3 startPos = transform.position;

            if (meshControl.meshHolder)
            {
                meshHolderStartScale = meshControl.meshHolder.localScale;
            }

            Vector3[] startScale = new Vector3[meshControl.Meshes.Count];
            for (int i = 0; i < startScale.Length; i++)
            {
                startScale[i] = meshControl.Meshes[i].transform.localScale;
            }
            while (timer < 1)
            {
                timer += Time.deltaTime * speed;
                transform.Rotate(direction, Time.deltaTime * 49);
                transform.position = Vector3.Lerp(startPos, targetPoint.position, timer);
                if (meshControl.meshHolder)
                {
                    meshControl.meshHolder.localScale = Vector3.Lerp(meshHolderStartScale, Vector3.zero, timer);
                }
                else
                {
                    for (int i = 0; i < meshControl.Meshes.Count; i++)
                    {
                        meshControl.Meshes[i].transform.localScale = Vector3.Lerp(startScale[i], Vector3.zero, timer);
                    }
                }
                yield return null;
            }

            GetRigidbody().isKinematic = true;
            Disable(true);
        }

        /// <summary>
        /// Movement runs first, then the custom gravity, then the ragdoll. Gravity applies unless
        /// the ragdoll is Dead. When it is Dead, gravity applies only while the pelvis root is
        /// below this transform.
        /// </summary>
        protected override void FixedUpdateDetectableState()
        {
            GetRigidbody().useGravity = false;
            movement.FixedUpdate();



            if (ragdoll.GetRagdollState() != Ragdoll.RagdollState.Dead)
            {
                ApplyGravity(gravityPower);
            }
            else if (bodyParts.ragdollRoot.transform.position.y < transform.position.y)
            {
                ApplyGravity(gravityPower);
            }
            ragdoll.FixedUpdate();
        }

        protected override void FixedUpdateInAir()
        {
            FixedUpdateDetectableState();
        }

        /// <summary>
        /// The target sits in front of the holder's camera at 0.75 of its detect distance for the
        /// current camera mode. The pull is the offset clamped to length 1, times 2. For example, 3
        /// m away gives a push of 2, and 0.4 m away gives 0.8.
        /// </summary>
        protected override void FixedUpdateBeingDropped()
        {
            targetDropPos = myCharacter.cameras.GetCurrentPosition() + myCharacter.cameras.GetForwardVector() * .75f * (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson ? myCharacter.detection.tpsDetectDistance : myCharacter.detection.fpsDetectDistance);
            ragdoll.AddForce(Vector3.ClampMagnitude(targetDropPos - GetRigidbody().position, 1) * 2f, true);
        }

        protected override void FixedUpdateBeingMoved()
        {
            FixedUpdateBeingDropped();
        }
        #endregion

        /// <summary>
        /// Wires the sub-components before any Start runs. The view's ownership stays Fixed until
        /// TrueDeath changes it to Takeover.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            ResetCharacterSoundProperties();
            iKController = GetComponentInChildren<IKController>();
            throwTrailPool = new ComponentPool<ThrowTrail>(throwTrail, "ThrowTrail");
            // Expects a child named "Colliders". Its descendants become the item's collider set.
            colliders.Set(transform.Find("Colliders").GetComponentsInChildren<Collider>(), transform.Find("Colliders"));
            stats.Initialize(this);
            mLook.Set(this);
            effector.Set(this);
            agent = GetComponent<NavMeshAgent>();
            iKController.Set(this);
            stance.SetCharacter(this);
            detection.Set(this);
            ragdoll.Set(this);
            skinControl.Set(this);
            chatBox = GetComponentInChildren<ChatBox>(true);
            meshControl.SetRenderers(null);

            if (phoView != null)
            {
                phoView.OwnershipTransfer = OwnershipOption.Fixed;
            }

            GetRigidbody().sleepThreshold = float.PositiveInfinity;

        }
        /// <summary>
        /// Inventory switching stays off until TrueDeath turns it on. The local owner with a real
        /// player id builds its HUD through MakeMine. Remote copies run NotMine. The local owner
        /// also creates a networked chat system and initializes it on all clients with this view
        /// id.
        /// </summary>
        protected override void Start()
        {
            AllowInventorySwitching = false;
            ChildTransformsToBodyParts();
            animController.animatorEventHandler += AnimationEvents;
            iKController.InitHands();
            mainOwner = phoView.Owner;
            movement.Set(this);

            if (phoView.IsMine)
            {
                if (playerId != -1)
                {
                    MakeMine();
                    SetItemControlMessages(emptyMessages);
                }
            }
            else
            {
                NotMine();
            }

            cameras.SetCharacter(this);
            buffManager.Set(this);

            ragdoll.puppetMaster.transform.parent = HierarchyManager.PlayerObjects;
            SetItemControlMessages(emptyMessages);

            babyWorldUIs = new ComponentPool<BabyWorldUI>(babyWorldUIPrfab.gameObject, string.Empty);
            activeBabyUIs = new List<BabyWorldUI>();

            SoundManager.SetSwitch("Character", characterType.ToString(), gameObject);

            if (phoView.IsMine)
            {
                chatSystem = PhotonNetwork.Instantiate("Chat/ChatSystem", Vector3.zero, Quaternion.identity, 0).GetComponent<ChatSystem>();
                chatSystem.GetComponent<PhotonView>().RPC("Initialize", RpcTarget.All, phoView.ViewID);

                if (playerId != -1)
                {
                    // PlayerHUD is the characterUI created by MakeMine under this same condition.
                    PlayerHUD.breakFreeMiniGame.OnCompleteSuccess += BreakFreeFromController;
                    PlayerHUD.breakFreeMiniGame.OnCompleteSuccess += BreakFreeFromHugger;
                }
            }
         

            onCharacterPostStart?.Invoke(this);

            if(GameMode.instance && GameMode.instance is DaddysNightmare)
            {
                Start_DaddysNightmare();
            }

        }

        /// <summary>
        /// Overrides the base collision entry with an empty body, so collision enter does nothing
        /// for characters.
        /// </summary>
        public override void OnCollisionEnter(Collision col)
        {

        }
        /// <summary>
        /// Per-frame driver. Remote ragdolling bodies ease their pelvis toward the network position
        /// at 10 × frame time, about a sixth of the gap per frame at 60 fps. Inventory, movement
        /// and skin abilities update only when Detectable or InAir. Dead bodies run input only
        /// while still controlled. Living owners read input, manage the cursor and cameras, and
        /// auto-drop when carried.
        /// </summary>
        protected override void ItemUpdate()
        {
            CastForRooms();

            if (myVehicle)
            {
                GetRigidbody().interpolation = RigidbodyInterpolation.None;
            }
            else
            {
                GetRigidbody().interpolation = RigidbodyInterpolation.Interpolate;
            }

            if (!phoView.IsMine)
            {
                if (CurrentItemState == ItemState.InAir || CurrentItemState == ItemState.Detectable)
                {
                    // A remote character that is grounded, upright, not in a vehicle, not held and
                    // not climbing needs nothing here. Only the ragdoll case is corrected.
                    if (movement.IsGrounded() && ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE && myVehicle == null && GetItemState() != ItemState.Held && movement.GetMovementState() != Movement.MovementState.Climbing)
                    {
                    }
                    else if (ragdoll.GetRagdollState() != Ragdoll.RagdollState.NONE)
                    {
                        float speed = 10;

                        if (UseNetworkPosition())
                        {
                            bodyParts.ragdollRoot.transform.position = Vector3.Lerp(bodyParts.ragdollRoot.transform.position, networkPelvPos, Time.deltaTime * speed);
                        }
                    }
                }
            }

            InterpolateSicknessExpression();

            stance.Update();

            if (GetItemState() == ItemState.Detectable ||GetItemState()  == ItemState.InAir)
            {
                inventory.Update();
                movement.Update();


                if (phoView.IsMine && MySkinScript && MySkinScript.enabled && !dead)
                {
                    // Skin abilities are started and cancelled on every client through RPCs, and
                    // only the living owner checks the input.
                    if (MySkinScript.UseAbilityDown() && MySkinScript.CanUseSkinAbility())
                    {
                        phoView.RPC("UseSkinAbility", RpcTarget.All);
                    }
                    if(MySkinScript.CancelAbilityDown() && MySkinScript.CanCancelSkinAbility())
                    {
                        phoView.RPC("CancelSkinAbility", RpcTarget.All);
                    }
                }
            }

            if (dead)
            {
                if (phoView.IsMine && !isBot && stillControllingAfterDeath)
                {
                    controls.Update(chatBox.IsTyping());

                    // The action button moves a still-controlled dead player into spectating.
                    if (controls.actionDown)
                    {
                        SpectateNow();
                    }

                    mLook.Update();

                    HandlePauseMenu();
                    cameras.Update();
                }
         
                ragdoll.Update();
                mLook.LateUpdate();
                detection.Update();
                stats.Update();
                skinControl.Update();
              
            }
            else
            {
                detection.LateUpdate();
                if (phoView.IsMine && !OwnerHasQuit())
                {
                    

                    if (!isBot)
                    {
                        controls.Update(chatBox.IsTyping());
                        HandlePauseMenu();

                        // The cursor is managed only for party game id 0, when not paused and when
                        // no custom cursor is in slot 0.
                        if (LinkedPartyMember.GameId == 0 && !IsPaused() && WELVERENCursor.Cursors[0] == null)
                        {
                            if (showCursor)
                            {
                                Cursor.visible = true;
                                Cursor.lockState = CursorLockMode.None;
                            }
                            else
                            {
                                Cursor.visible = false;
                                Cursor.lockState = CursorLockMode.Locked;
                            }
                        }
                    }

                    // Carried but not hugged: the timer runs while held and resets when the Drop
                    // RPC is sent after HOLD_TIME.
                    if (myCharacter != null && CharacterHuggingMe == null)
                    {

                        holdTimer += Time.deltaTime;
                        if (holdTimer >= HOLD_TIME)
                        {
                            phoView.RPC("Drop", RpcTarget.All, new object[] { });
                            holdTimer = 0;
                        }
                    }
                    if (GetItemState() == ItemState.Detectable || GetItemState() == ItemState.InAir)
                    {
                        if (!isBot)
                        {
                            cameras.Update();
                            mLook.Update();
                        }
                    }
                    else if (GetItemState() == ItemState.BeingDropped)
                    {
                        SetKinematic(false);
                    }
                }
                ragdoll.Update();


                if (GetItemState() == ItemState.Detectable || GetItemState() == ItemState.InAir)
                {
                    if (!isBot)
                    {
                        mLook.LateUpdate();
                        detection.Update();
                    }
                }
                stats.Update();
                skinControl.Update();
            }
        }
        /// <summary>
        /// When held, the hips bone is zeroed each late frame so the body stays on the hand. Only
        /// the owner updates the camera, but every client runs camera network smoothing.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (GetItemState() != ItemState.Held)
            {
                movement.LateUpdate();
            }
            else
            {
                animController.GetBone(HumanBodyBones.Hips).localPosition = Vector3.zero;
                animController.GetBone(HumanBodyBones.Hips).localRotation = Quaternion.identity;
            }
            ragdoll.LateUpdate();

            if (phoView.IsMine)
            {
                cameras.LateUpdate();
            }
            inventory.LateUpdate();
            cameras.NetworkSmoothing();
        }

        public float StaminaUsageMultiplier { get { return staminaUsageMultiplier; } }
        public void MultiplySicknessBoost(float multiplier)
        {
            sicknessBoost *= multiplier;
        }
        public void MultiplyHealthBoost(float multiplier)
        {
            healthBoost *= multiplier;
        }
        public void MultiplyEnergyBoost(float multiplier)
        {
            energyBoost *= multiplier;
        }
        public void MultiplyTemperatureBoost(float multiplier)
        {
            temperatureBoost *= multiplier;
        }
        public float GetTemperatureBoost()
        {
            return temperatureBoost;
        }
        public void MultiplyBuffMultiplier(float multiplier)
        {
            buffBoost *= multiplier;
        }
        public float GetBuffMultiplier()
        {
            return buffBoost;
        }
        public void MultiplyVehicleSpeed(float multiplier)
        {
            vehicleRidingSpeed *= multiplier;
        }
        public float GetVehicleSpeed()
        {
            return vehicleRidingSpeed;
        }
       /// <summary>
       /// Speed multipliers are stored as animator float parameters. The Get methods read them back
       /// from the animator.
       /// </summary>
       public void SetProneMovementSpeedMultiplier(float speed)
        {
            animController.SetFloat("ProneMovementSpeedMultiplier", speed);
        }
        public float GetProneMovementSpeedMultiplier()
        {
            return animController.GetFloat("ProneMovementSpeedMultiplier");
        }
        public void SetStandMovementSpeedMultiplier(float speed)
        {
            animController.SetFloat("StandMovementSpeedMultiplier", speed);
        }
        public float GetStandMovementSpeedMultiplier()
        {
            return animController.GetFloat("StandMovementSpeedMultiplier");
        }
        public void MultiplyGravityPower(float multiplier)
        {
            gravityMultiplier *= multiplier;
        }
        public float GetGravityMultiplier()
        {
            return gravityMultiplier;
        }
        public void MultiplyDrinkBoosts(float multiplier)
        {
            drinkBoost *= multiplier;
        }
        public float GetDrinkBoost()
        {
            return drinkBoost;
        }
        public void MultiplyHealingPOWERBoost(float multiplier)
        {
            dadHealingPowerBoost *= multiplier;
        }
        public void MultiplyStaminaUsageMultiplier(float multiplier)
        {
            staminaUsageMultiplier *= multiplier;
        }

        /// <summary>
        /// Resets the baby and daddy sound parameters with no target object: health to 100, the
        /// others to 0, and each switch group to Normal. It is called from Awake.
        /// </summary>
        protected void ResetCharacterSoundProperties()
        {
            SoundManager.SetRTPC(BabySickness, 0, null);
            SoundManager.SetRTPC(BabyHealth, 100, null);
            SoundManager.SetRTPC(BabyDrowning, 0, null);
            SoundManager.SetRTPC(BabyBurning, 0, null);

            SoundManager.SetRTPC(DaddySickness, 0, null);
            SoundManager.SetRTPC(DaddyHealth, 100, null);
            SoundManager.SetRTPC(DaddyDrowning, 0, null);
            

            SoundManager.SetSwitch(babyInteractiveSwitchGroup, Character.BabyInteractiveState.Normal.ToString(), null);
            SoundManager.SetSwitch(babyInstrumentChangesSwitchGroup, Character.BabyInstrumentState.Normal.ToString(), null);

            SoundManager.SetSwitch(daddyInteractiveSwitchGroup, Character.DaddyInteractiveState.Normal.ToString(), null);
            SoundManager.SetSwitch(daddyInstrumentChangesSwitchGroup, Character.DaddyInstrumentState.Normal.ToString(), null);
        }

        /// <summary>
        /// ResetCharacterSoundProperties passes the name of an enum value from this group as the
        /// sound switch value.
        /// </summary>
        public enum BabyInteractiveState
        {
            Normal,
            Cold,
            Ending,
            RidingDog,
            Sick,
            Sugar,
            Fire,
            Sleep,
            Dance
        }

        public enum BabyInstrumentState
        {
            Dance,
            Normal,
            Swinging
        }

        public enum BabyPointParty
        {
            Baby_Normal_Tempo,
            Baby_Fast_Tempo
        }
        public enum Dog_Interactive
        {
            Normal,
            Diarrhea
        }
        public enum DaddyInteractiveState
        {
            Normal,
            Ending,
            Sick,
            Sugar,
            Fire,
            Dance
        }

        public enum DaddyInstrumentState
        {
            Dance,
            Normal
        }

        public enum DaddyPointParty
        {
            Daddy_Normal_Tempo,
            Daddy_Fast_Tempo
        }
    }
}
