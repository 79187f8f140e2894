/*
 * Controls a box that charges while green puke keeps hitting it and opens after enough charge
 * time. PukedOn sets a per-frame hit flag, and LateUpdate drops an Activating box back to Idle on
 * any frame without a hit. So charging continues only while puke arrives every frame before
 * LateUpdate. Opening deactivates the box on all clients by RPC, and the last puker's owning
 * client asks for the reward. The reward replaces the puker's buffs once per box. State changes go
 * through SetEvilBoxState, which only acts on real transitions.
 */
using System;
using FIMSpace.Jiggling;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    [RequireComponent(typeof(PhotonView))]
    public class EvilBox : MonoBehaviour, Pukeable {
        [Foldout("Setup", true), SerializeField] private FJiggling_Simple jiggle;
        [SerializeField] private FJiggling_Active activatingJiggle;
        [SerializeField] private Animator anim;

        [SerializeField, Foldout("Properties")] private float jiggle_pause_time = 2;
        [SerializeField, Foldout("Properties")] private float activation_time = 2;
        [SerializeField, Foldout("Properties")] private String open_animator_state = "Open";

        public enum EvilBoxState {
            Idle,
            Activating,
            Open
        }

        [SerializeField] private Buff pentaBabyBuff;
        
        
        [SerializeField] private ParticleSystem activatingParticles;
        [SerializeField] private ParticleSystem openParticles;
        
        [Header("Debug")]
        [SerializeField] private float jiggleTimer = 0;
        [SerializeField] private float activatingTimer = 0;
        [SerializeField] private EvilBoxState boxState;

        private bool hitWithPuke = false;
        private Quaternion startRotation;

        private void Awake() {
            startRotation = transform.localRotation;
            phoView = GetComponent<PhotonView>();
        }

        private void OnDestroy() {
            // The owning client also removes the networked object when the local one is destroyed.
            if (phoView != null && phoView.IsMine)
                PhotonNetwork.Destroy(gameObject);
        }

        void Update() {
            Jiggle();
            Activating();
            FixLocalScale();
            
            
        }

        void FixLocalScale() {
            if (boxState != EvilBoxState.Activating) {
                if (jiggle && !jiggle.enabled) {
                    // Eases scale back to 1 and rotation back to the resting pose while not
                    // charging and the jiggle component is off.
                    transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime);
                    transform.localRotation = Quaternion.Lerp(transform.localRotation, startRotation, Time.deltaTime * 6);
                } 
            }
        }

        void LateUpdate() {
            // The hit flag is cleared every frame after the check, so PukedOn must set it again
            // each frame to keep the box charging.
            if (!hitWithPuke) {
                if(boxState == EvilBoxState.Activating)
                    SetEvilBoxState(EvilBoxState.Idle);
            } hitWithPuke = false;
            
        }

        private void SetEvilBoxState(EvilBoxState state) {
            // Repeat calls with the current state return early, so particles and sounds only fire
            // on real transitions.
            if(state == boxState) return;
            
            boxState = state;
            if (boxState == EvilBoxState.Activating) {
                activatingParticles.Play();
                // The first charge plays the start sound; any later charge plays the resume sound
                // instead.
                if (chargesoundStarted) {
                    SoundManager.PlaySound(chargeResume);
                } else {
                    SoundManager.PlaySound(SoundEvents.Evil_Box_Charge_Up_Start.ToString(), gameObject);
                }
                chargesoundStarted = true;
            } else if (boxState == EvilBoxState.Idle) {
                activatingParticles.Stop();
                SoundManager.PlaySound(SoundEvents.Evil_Box_Charge_Up_Stop.ToString(), gameObject);
            } else if (boxState == EvilBoxState.Open) {
                phoView.RPC(nameof(OpenStateRPC), RpcTarget.All);

            }
            
            // The activating jiggle runs only while charging, whatever state was entered.
            activatingJiggle.enabled = (state == EvilBoxState.Activating);
        }

        private void OnEnable() {
            SoundManager.PlaySound(SoundEvents.Evil_Box_Ambience_Start.ToString(), gameObject);
        }

        private void OnDisable() {
            SoundManager.PlaySound(SoundEvents.Evil_Box_Ambience_Stop.ToString(), gameObject);
        }

        void Jiggle() {
            if (boxState != EvilBoxState.Idle) return;

            jiggleTimer += Time.deltaTime;
            // Wraps to 0 each jiggle_pause_time seconds while idle.
            if (jiggleTimer >= jiggle_pause_time) {
                jiggleTimer = 0;
            }
        }

        void Activating() {
            if (boxState != EvilBoxState.Activating) return;
            
            // activatingTimer is never reset in this class, so charge time adds up across separate
            // bursts: with activation_time 2, 1.2 seconds of puke, a pause, then 0.8 more opens
            // the box.
            activatingTimer += Time.deltaTime;
            if(activatingTimer >= activation_time) OpenBox();
        }
        
        void OpenBox() {
            if(boxState == EvilBoxState.Open) return;
            anim.Play(open_animator_state);
            SetEvilBoxState(EvilBoxState.Open);
            // The client that owns the last puker sends the reward request, via the server, to all
            // clients.
            if (lastPuker.phoView.IsMine)
                phoView.RPC(nameof(GetReward), RpcTarget.AllViaServer, lastPuker.phoView.ViewID);
        }
        
        [PunRPC]
        public void OpenStateRPC() {
            activatingParticles.Stop();
            // The open particles are moved under the effects hierarchy first, so they keep playing
            // after this object is deactivated.
            openParticles.transform.parent = HierarchyManager.Effects;
            openParticles.Play();
            gameObject.SetActive(false);
        }

        public void PukedOn(PukeBuff buff) {
            if(boxState == EvilBoxState.Open) return;
            // Characters of type Daddy cannot charge the box; any other puker is recorded, but
            // only green puke starts charging.
            if (buff.Character.characterType == CharacterType.Daddy) return;
            lastPuker = buff.Character;
            if (buff.Type == PukeBuff.PukeType.Green) {
                hitWithPuke = true;
                SetEvilBoxState(EvilBoxState.Activating);
            }
        }
        
        [SerializeField] bool awardedBuff = false;
        private Character lastPuker;
        private PhotonView phoView;
        private string chargeResume = "Evil_Box_Charge_Up_Resume";
        private bool chargesoundStarted = false;

        private enum SoundEvents {
            Evil_Box_Charge_Up_Start,
            Evil_Box_Charge_Up_Stop,
            Evil_Box_Ambience_Stop,
            Evil_Box_Ambience_Start,
            
        }

        [PunRPC]
        public void GetReward(int characterId) {
            // Guards against a second reward on this client.
            if (awardedBuff) return;
            awardedBuff = true;
            Character c = PhotonView.Find(characterId).GetComponent<Character>();
            c.buffManager.RemoveAll();
            // All current buffs are removed before the pentaBabyBuff is applied with -1.
            c.buffManager.Buff(pentaBabyBuff, -1);
        }
    }
}
