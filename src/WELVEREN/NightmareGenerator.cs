/*
 * A networked generator that players fill with gas and start. FillTank adds fuel, lights the start
 * button once gasNeeded is reached, and sets an audio switch by fill level. TurnOn sends TurnOnRPC
 * to all clients only from the calling character's owner; that RPC starts the jiggle, smoke and
 * sound and adds light power. currentFill is synced after the base stream data.
 */
using Photon.Pun;
using FIMSpace.Jiggling;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace WELVEREN
{
    public class NightmareGenerator : WELVERENObject, GasPowered
    {
        [SerializeField] private FJiggling_Active jiggleWiggle;
        [SerializeField] private float gasNeeded = .75f;
        [SerializeField] private InteractableButton startButton;
        [SerializeField] private ParticleSystem smoke;
        [SerializeField] private string startSound = "Generator_On";
        [SerializeField] private float currentFill = 0;
        private bool isRunning;

        private string generatorSwitchString = "Generators_Repaired";
        private string intensity2 = "Intensity2";
        private string intensity3 = "Intensity3";

        public bool IsRunning => isRunning;
    
        protected override void Awake()
        {
            base.Awake();
            // The as cast yields null for any other mode, so registration only happens in
            // DaddysNightmare.
            if (GameMode.instance && GameMode.instance as DaddysNightmare)
            {
                (GameMode.instance as DaddysNightmare).AddGenerator(this);
            }
        }

        /// <summary>
        /// Example: with gasNeeded 0.75, a fill of 0.5 plus 0.3 reaches 0.8, so the button turns
        /// on. Fill is not capped at gasNeeded.
        /// </summary>
        public void FillTank(float amountDelta)
        {
            currentFill += amountDelta;
            if (currentFill >= gasNeeded)
            {
                startButton.UpdateMaterial(true);
            }

            SetGeneratorSwitch();
        }

        public bool IsFull()
        {
            return currentFill >= gasNeeded;
        }

        /// <summary>
        /// Can exceed 1. For example, 1.5 / 0.75 gives 2.
        /// </summary>
        public float FillAmount()
        {
            return currentFill / gasNeeded;
        }

        public void TurnOn(Character c)
        {
            Debug.LogError("WHAT?: " + IsFull());
            // Needs a full tank and a stopped generator, and only the owner of the character sends
            // the RPC, so one use sends one RPC.
            if (!IsFull() || isRunning)
            {
                return;
            }

            if (c.phoView.IsMine)
            {
                phoView.RPC(nameof(TurnOnRPC), RpcTarget.All);
            }            
        }

        [PunRPC]
        public void TurnOnRPC()
        {
            Debug.LogError("WHAT2?: " + IsFull());
            // The repeat guard keeps AddPower to once per generator on each client.
            if (isRunning)
            {
                return;
            }
            isRunning = true;
            jiggleWiggle.enabled = true;
            smoke.Play();
            PlaySound(startSound);
            LightBehaviour.AddPower();
        }

        protected override void WriteStream(PhotonStream stream)
        {
            // The base data goes first, and ReadStream reads it in the same order before the fill.
            base.WriteStream(stream);
            stream.SendNext(currentFill);
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            currentFill = (float) stream.ReceiveNext();
        }

        /// <summary>
        /// The thresholds are absolute fill values, not fractions of gasNeeded. Below 1 the switch
        /// is left unchanged, from 1 to under 2 it is Intensity2, and from 2 it is Intensity3. It
        /// is set only on characters this client owns.
        /// </summary>
        private void SetGeneratorSwitch()
        {
            if (currentFill >= 2)
            {
                for (int i = 0; i < Character.ActiveCharacters.Count; i++)
                {
                    if (Character.ActiveCharacters[i].phoView.IsMine)
                    {
                        SoundManager.SetSwitch(generatorSwitchString, intensity3,
                            Character.ActiveCharacters[i].gameObject);
                    }
                }
            }
            else if (currentFill >= 1)
            {
                for (int i = 0; i < Character.ActiveCharacters.Count; i++)
                {
                    if (Character.ActiveCharacters[i].phoView.IsMine)
                    {
                        SoundManager.SetSwitch(generatorSwitchString, intensity2,
                            Character.ActiveCharacters[i].gameObject);
                    }
                }
            }
        }
    }
}
