/*
 * Held laser pointer. While in use it raycasts each frame from shootPos along the camera's forward
 * and applies laseredBuff for laserDuration to any other character whose main collider it hits. A
 * line renderer is drawn from shootPos to the hit point, or to shootDis ahead of the camera when
 * nothing is hit. The line shows only while the right-hand IK weight is at 1.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class LaserLight : Item
    {
    	//Laser Properties
    	[SerializeField]
    	private float laserDuration = 10.0f;
    	[SerializeField, Foldout("Laser Light Properties", true)]
    	private Buff laseredBuff;

    	public float fill = 1;
    	public float shootDis = 30.0f;
    	public Transform shootPos;
    	public LineRenderer laserLine;
        public LayerMask hitLayer;
    	private RaycastHit hit;
    	public Vector3 offset = new Vector3(60, 0, -90);

    	public float power = 1.0f;

        //Properties
        public Vector3 ikOffset;

        //Stuff
        private float liquidStartTimer = 0.0f;
        private float liquidSpawnTimer = 0.0f;



        protected override void Start()
    	{
            base.Start();
            SetItemControlMessages("Point", "Throw", "Drop");
            SetItemControls(GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop);
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void EnterBeingUsedState()
        {

            rightHandTarget = GetCharacter().iKController.commonHandTargets.rightHandShoot;
        }

        protected override void ExitBeingUsedState()
        {
            laserLine.enabled = false;
            liquidStartTimer = 0.0f;
        }

        protected override void UpdateBeingUsedState()
        {
            base.UpdateBeingUsedState();

            if (GetCharacter().iKController.GetRightHandWeight() >= 1)
            {
                laserLine.enabled = true;    
            }
            else
            {
                laserLine.enabled = false;
            }

            liquidStartTimer += Time.deltaTime;
            liquidSpawnTimer += Time.deltaTime;

            // The character's own ragdoll colliders are switched off around the raycast so it
            // cannot hit its own body, then switched back on.
            GetCharacter().ragdoll.SetRagdollCollidersActive(false);

            if (Physics.Raycast(shootPos.position, GetCharacter().cameras.GetForwardVector(), out hit, shootDis, hitLayer))
            {
                var c = hit.collider.gameObject.GetComponent<CharacterCollider>();

                //You'll have to hit something that you can use a skill on to execute it
                if (c && c.GetCharacter() != GetCharacter() && c.colliderType == CharacterColliderType.Main)
                {
                    // The buff is applied again on every frame the beam stays on a target.
                    c.GetCharacter().buffManager.Buff(laseredBuff, laserDuration);
                }
            }

            else
            {
                // A default RaycastHit has a null collider, which tells PostStretchLateUpdate to
                // draw the line at full length.
                hit = new RaycastHit();
            }

            GetCharacter().ragdoll.SetRagdollCollidersActive(true);
        }

        public override void PostStretchLateUpdate()
    	{
    		base.PostStretchLateUpdate();

    		// The line is drawn only in the BeingUsed state; ExitBeingUsedState also hides it.
    		if(GetItemState() == ItemState.BeingUsed)
    		{
    			//Set the begining and end pos of the line renderer
    			laserLine.SetPosition(0, shootPos.position);

    			if (hit.collider != null)
    			{
    				laserLine.SetPosition(1, hit.point);

    			}

    			else
    			{
    				// With no hit, the far end is measured from the camera position rather than
    				// from shootPos.
    				laserLine.SetPosition(1, GetCharacter().cameras.GetCurrentPosition() +
    					GetCharacter().cameras.GetCurrentTransform().forward * shootDis);
    			}
    		}
    	}



    }
}
