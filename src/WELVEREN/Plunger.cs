/*
 * Plunger is a grabbing item with a three-state machine layered over the base grab: None; Stuck,
 * when a grab lands on a collider; and Unclogging, when it enters a toilet whose lid isn't open.
 * The state setter drives the unclog jiggle. The being-used update runs the stuck or unclogging
 * timers instead of the base update, and both end by calling Return. After a splat the item stays
 * undetectable for splatTime seconds. The owner streams grab rotation, state and the toilet's view
 * ID, and remote copies start unclogging from that data.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Plunger : ItemGrabber, WELVERENItemController
    {
        public enum PlungerState
        {
            None,
            Stuck,
            Unclogging
        }

        [UnityEngine.Header("Plunger Debug")]
        [SerializeField]
        PlungerState state;
        public PlungerState _State
        {
            get
            {
                return state;
            }
            private set
            {
                state = value;
                // Every state change goes through this setter, so the unclog jiggle runs exactly
                // while unclogging.
                unclogJiggle.enabled = state == PlungerState.Unclogging;
            }
        }

        /// <summary>
        /// Seconds a splatted plunger stays undetectable; UpdateUndetectableState counts timer up
        /// to this after each splat resets it.
        /// </summary>
        float splatTime = 2f;

        [Homebrew.Foldout("Plunger", false)]
        [SerializeField]
        string Plunger_Stick = "Plunger_Stick";

        [Homebrew.Foldout("Plunger", false)]
        [SerializeField]
        string Plunger_Remove = "Plunger_Remove";

        [UnityEngine.Header("Plunger Debug")]
        [SerializeField]
        Toilet unclogging;

        [SerializeField]
        string plungeChild = "Plunged Baby";

        [SerializeField]
        string plungeDad = "Plunged Daddy";

        [SerializeField]
        string stickyPlunger = "Plunged ";

        [SerializeField]
        string unClogged = "Unclogged Toilet";

        [SerializeField]
        [Homebrew.Foldout("Plunger", false)]
        GameObject stickTrigger;

        [SerializeField]
        [Homebrew.Foldout("Plunger Setup", false)]
        FIMSpace.Jiggling.FJiggling_Simple jiggle;

        [SerializeField]
        [Homebrew.Foldout("Plunger Setup", false)]
        ParticleSystem hitFx;

        [SerializeField]
        [Homebrew.Foldout("Plunger Setup", false)]
        FIMSpace.Jiggling.FJiggling_Active unclogJiggle;

        [SerializeField]
        [Homebrew.Foldout("Plunger Setup", false)]
        HandTarget uncloggingTarget;

        /// <summary>
        /// timer serves both the splat countdown and the unclogging duration; each path resets it
        /// to zero before use.
        /// </summary>
        private float timer;
        private float stuckTimer;
        private float soundTimer;

        private const string PlumberAchIden = "Plumber's Apprentice";
        private int unclogPoints = 100;
        private int stuckPoints = 1;

        Quaternion stuckRotation;
        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            base.CollisionAction(col, hitPoint, normal);
            CheckSplatCollision(col, hitPoint, normal);
        }
        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(new string[] { "Plunge", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        [PunRPC]
        protected override void ThrowItem(Vector3 target)
        {
            base.ThrowItem(target);
            // Faces the throw direction and moves one unit along it; e.g. a target of (0,0,5)
            // shifts the plunger by (0,0,1).
            transform.rotation = Quaternion.LookRotation(target);
            transform.position += target.normalized;
        }

        protected override void SplatWorld(bool RPCOthers, Vector3 position, Quaternion rotation)
        {
            base.SplatWorld(RPCOthers, position, rotation);
            timer = 0;
            jiggle.StartJiggle();
        }

        protected override void SplatPhotonObject(PhotonView photonObjectHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            base.SplatPhotonObject(photonObjectHit, RPCOthers, localPosition, localRotation, usePositions);
            timer = 0;
            jiggle.StartJiggle();
        }

        protected override void SplatCharacter(CharacterCollider ccHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            base.SplatCharacter(ccHit, RPCOthers, localPosition, localRotation, usePositions);
            timer = 0;
            jiggle.StartJiggle();
        }

        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();
            timer += Time.deltaTime;

            if (timer >= splatTime)
            {
                PlaySound(Plunger_Remove);
                SetStateDetectable();
            }
        }

        private void Stuck()
        {
            // Records the grab rotation so the stuck update can turn toward it.
            stuckRotation = targetGrabRotation;
            stuckTimer = 0;
            hitFx.Play();
            _State = PlungerState.Stuck;
            jiggle.StartJiggle();
            PlaySound(Plunger_Stick);
        }

        protected override void Hold()
        {
            base.Hold();
            _State = PlungerState.None;
            hitFx.Play();
            jiggle.StartJiggle();

            PlaySound(Plunger_Stick);
        }

        protected override void Return()
        {
            // A grab that reaches a collider while in None sticks instead of returning. A later
            // Return from Stuck or Unclogging falls through to the base return and resets to None.
            if (Grabbing == GrabState.Grabbing && _State == PlungerState.None && targetPointWasCollider)
            {
                Stuck();
            }
            else
            {
                base.Return();
                _State = PlungerState.None;
            }
        }

        private void Unclog()
        {
            PlaySound(Plunger_Stick);
            soundTimer = 0;
            timer = 0;
            // Points the left-hand target at the unclogging hand target for the duration.
            leftHandTarget = uncloggingTarget.transform;
            _State = PlungerState.Unclogging;
        }
        protected override void ExitBeingUsedState()
        {
            base.ExitBeingUsedState();
            _State = PlungerState.None;
        }
        /// <summary>
        /// Blocks leaving the used state while Stuck or Unclogging, so those timers run to their
        /// own Return.
        /// </summary>
        protected override bool ExitBeingUsedStateCondition()
        {
            return base.ExitBeingUsedStateCondition() && _State != PlungerState.Stuck && _State != PlungerState.Unclogging;
        }

        protected override void UpdateBeingUsedState()
        {
            // The stick trigger is live only while grabbing in None, so it can't fire again once
            // stuck or unclogging.
            stickTrigger.gameObject.SetActive(Grabbing == GrabState.Grabbing && _State == PlungerState.None);
            if (_State == PlungerState.Stuck)
            {
                // Counts at double speed, so Stuck lasts half a second before the automatic
                // Return.
                stuckTimer += Time.deltaTime * 2;
                transform.rotation = Quaternion.RotateTowards(transform.rotation, stuckRotation, Time.deltaTime * rotateSpeed);
                // The custom IK hand target follows the plunger's grabbing hand target each frame
                // so the hand stays on it.
                Character.iKController.commonHandTargets.customTarget.position = grabbingHandTarget.transform.position;
                Character.iKController.commonHandTargets.customTarget.rotation = grabbingHandTarget.transform.rotation;
                if (stuckTimer >= 1)
                {
                    PlaySound(Plunger_Remove);
                    Return();
                }
            }
            else if (_State == PlungerState.Unclogging)
            {
                // Pins the plunger to the toilet's plunger target for the whole unclog.
                transform.position = unclogging.plungerTarget.position;
                transform.rotation = unclogging.plungerTarget.rotation;
                Character.iKController.commonHandTargets.customTarget.position = grabbingHandTarget.transform.position;
                Character.iKController.commonHandTargets.customTarget.rotation = grabbingHandTarget.transform.rotation;

                timer += Time.deltaTime;
                soundTimer += Time.deltaTime;

                // A stick sound plays roughly every half second, about four times across the
                // two-second unclog before Return.
                if (soundTimer >= 0.5f)
                {
                    soundTimer = 0;
                    PlaySound(Plunger_Stick);
                }

                if (timer >= 2)
                {
                    PlaySound(Plunger_Remove);
                    Return();
                }
            }
            else
            {
                base.UpdateBeingUsedState();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Ignores triggers while grabbing in Stuck or Unclogging, and when no character holds
            // it; && binds before ||, so the null check stands on its own.
            if (Grabbing == GrabState.Grabbing && _State != PlungerState.None || myCharacter == null) return;

            // Only the holder's owning client processes the hit; remote copies learn of the unclog
            // through the stream.
            if (myCharacter.phoView.IsMine == false)
            {
                return;
            }

            if (other.gameObject.layer == Layers.Furniture)//interactable
            {
                Toilet toilet = other.gameObject.GetComponentInParent<Toilet>();
                if (toilet != null)
                {
                    // Any toilet whose top lid isn't open starts the unclog, but only a clogged
                    // one awards the achievement, the stat and the points.
                    if (toilet.topLid.GetDoorState() != Door.DoorState.Open)
                    {
                        unclogging = toilet;

                        if (toilet._State == Toilet.State.Clogged)
                        {
							if(myCharacter && myCharacter.phoView.IsMine && GameManager.instance)
							{
								WELVERENAchievementManager.UnlockAchievement(myCharacter.LinkedPartyMember, PlumberAchIden);
								Character.LinkedPartyMember.GameSaveData.profileSave.AddToStat(myCharacter.LinkedPartyMember, ProfileSave.StatId.TOILET_PLUNGED, 1);
							}
							
							GameMode.ScorePointPartyPoints(myCharacter, unclogPoints, unClogged);
                        }
                        Unclog();
                        if (Character.phoView.IsMine)
                        {
                            // Flush runs only on the owning client.
                            toilet.Flush(Character, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write order must match ReadStream: grab rotation, base data, state, then the toilet view
        /// ID while unclogging.
        /// </summary>
        protected override void WriteStream(PhotonStream stream)
        {
            stream.SendNext(targetGrabRotation);
            base.WriteStream(stream);
            stream.SendNext(_State);
            if (_State == PlungerState.Unclogging)
            {
                // The toilet is sent by view ID so receivers can resolve their own copy.
                stream.SendNext(unclogging.GetComponent<PhotonView>().ViewID);
            }
        }

        protected override void ReadStream(PhotonStream stream)
        {
            targetGrabRotation = (Quaternion)stream.ReceiveNext();
            base.ReadStream(stream);
            // Only a received Unclogging state is acted on here; other received states are not
            // assigned to _State.
            PlungerState tempState = (PlungerState)stream.ReceiveNext();
            if (tempState == PlungerState.Unclogging)
            {
                // The toilet view ID is sent after the state while unclogging.
                int toiletId = (int)stream.ReceiveNext();
                // Unclog runs only on the transition into Unclogging, so repeated packets don't
                // restart its timer and sound.
                if (_State != PlungerState.Unclogging)
                {
                    Toilet toilet = PhotonView.Find(toiletId).GetComponent<Toilet>();
                    unclogging = toilet;
                    Unclog();
                }
            }
        }
    }
}
