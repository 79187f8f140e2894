/*
 * Food-like held item that a character eats or feeds to another character, with the effects and
 * scoring replicated over Photon. While the item is used, the character's right hand reaches for
 * the eat target; once the hand is stretched, the owning client sends the Ate RPC to all clients.
 * Ate applies the health, sickness and energy changes, the buff, the effect, sounds and party
 * points, then disables the item. Whether the eater is the holder or another character decides
 * between self-eat points and feed-to-baby points, an energy cost for the feeder and achievement
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
	public class Edible : Item
	{
		#region Public Vars
		[FoldoutAttribute("Edible Properties", false)]
		public int           healthEffectPower;
		[FoldoutAttribute("Edible Properties", false)]
		public int           sicknessEffectPower;
		[FoldoutAttribute("Edible Properties", false)]
		public int           energyEffectPower;
		[HideInInspector]
		public int pointValue = 15;
		[SerializeField]
		[FoldoutAttribute("Edible Properties", false)]
		private ProfileSave.AchievementStatId onFeedAchievementStat;
		/// <summary>
		/// Ate assigns this only when the eater's type is Daddy; otherwise it keeps its previous
		/// value.
		/// </summary>
		protected Daddy      myFather;
		
		
		[FoldoutAttribute("Edible Properties", false)]
		public BiteType      biteType = BiteType.Small;
		[FoldoutAttribute("Edible Properties", false)]
		public ParticleSystemArray     eatEffect;
		
		[FoldoutAttribute("Edible Properties", false)]
		public Buff          onEatBuff;
		[FoldoutAttribute("Edible Properties", false)]
		public Effects.EffectType eatEffectType;
		[SerializeField]
		[FoldoutAttribute("Edible Debug", false)]
		private FeedState    feedState;

		
		
		

		#endregion


		#region Protected Vars
		[SerializeField]
		[FoldoutAttribute("Edible Debug", false)]
		protected float      eatTimer;
		private float        biteTime = 0;
		#endregion

		[SerializeField]
		[FoldoutAttribute("Edible Properties", false)]
		private bool canFeedToBaby = true;
		[FoldoutAttribute("Edible Properties", false)]
		public float buffDuration = 30;
		[FoldoutAttribute("Edible Properties", false)]
		public float biteSound = 0;
		
		private const string DoctorDaddyAchIden = "Doctor Daddy";
		private const string fruit_based = "Fruit Based";
		public bool CanFeedToBaby { get { return canFeedToBaby; } set { canFeedToBaby = value; } }	//easy for modding

		#region Make Character Eat Edible
		/// <summary>
		/// Indexed by the BiteType value (Small 0, Big 1), so each array needs one entry per enum
		/// member; these base times of 0.6 and 2.0 are divided by the animator's ConsumeSpeed in
		/// GetBiteTime.
		/// </summary>
		private float[] biteTimes =
		{
			0.006f * 100,
			0.02f * 100
		};

		private float[] crouchBiteTimes =
		{
			0.009f * 100,
			0.0154f * 100
		};

		/// <summary>
		/// Energy change applied to the holder when it feeds someone else: -30 if the food has
		/// negative health or positive sickness, otherwise -10.
		/// </summary>
		private static float feedCost = -10;
		private static float feedBadCost = -30;
		
		protected override void Start()
		{
			base.Start();
			pointValue = PointsAdded(healthEffectPower, sicknessEffectPower, energyEffectPower);
		}

		protected override void InitializeDetectedMessages()
		{
			SetDetectedMessages(new string[] { "Pick Up", "Move" });
			SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.Interact, GameControlSprite.Control.Drop });
		}

		protected override void InitializeControlMessages()
		{
			SetItemControlMessages(new string[] { "Eat", "Throw", "Move" });
			SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
		}

		/// <summary>
		/// Leaves the used state only on the holder's owning client, once the hand has reached the
		/// eat target but the character cannot eat.
		/// </summary>
		protected override bool ExitBeingUsedStateCondition()
		{
			if (!GetCharacter()) return false;
			if (!GetCharacter().phoView.IsMine) return false;
			return (!GetCharacter().CanEat && GetCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched);
		}

		protected override void UpdateBeingUsedState()
		{
			// Runs every frame while the item is used; nothing happens until the hand is fully
			// stretched to the eat target, and then the hand target is cleared so the arm comes
			// back.
			if (GetCharacter().iKController.GetRightHandState() == IKController.HandState.Stretched)
			{
				if (GetCharacter().phoView.IsMine && GetCharacter().CanEat)
				{
					// The holder's view ID is sent so every client can resolve which character
					// ate.
					phoView.RPC("Ate", RpcTarget.All, GetCharacter().phoView.ViewID);
				}


				rightHandTarget = null; 
			}
		}

		protected override void EnterHeldState()
		{
			base.EnterHeldState();
			eatTimer = 0;
		}

		protected override void EnterBeingUsedState()
		{
			// Aims the right hand at the character's shared eat target; UpdateBeingUsedState waits
			// for that reach to finish.
			rightHandTarget = GetCharacter().iKController.commonHandTargets.eatTarget;
			biteTime = GetBiteTime();
		}


		/// <summary>
		/// Example: a Big bite while standing with ConsumeSpeed 2 gives 2.0 / 2 = 1.0; crouching
		/// gives 1.54 / 2 = 0.77.
		/// </summary>
		public float GetBiteTime()
		{

			if(GetCharacter().stance.GetCurrentStance() == Stance.StanceState.Standing)
			{
				return biteTimes[(int)biteType] / myCharacter.animController.GetAnim().GetFloat(ConsumeSpeed);
			}
			else
			{
				return crouchBiteTimes[(int)biteType] / myCharacter.animController.GetAnim().GetFloat(ConsumeSpeed);
			}

		} 

		/// <summary>
		/// Example: energy 10, sickness -5 and health 20 give 2 + 10 + 40 = 52; positive sickness
		/// lowers the score, and the cast truncates toward zero.
		/// </summary>
		public int CalculateFeedToBabyPoints()
		{
			return (int)(Mathf.Abs(energyEffectPower * 0.2f) + -sicknessEffectPower * 2 + healthEffectPower * 2);
		}
		/// <summary>
		/// Uses magnitudes only, so harmful food scores as much as healthy food; energy 10,
		/// sickness -5 and health 20 give 1 + 5 + 20 = 26.
		/// </summary>
		public override int CalculateEatPoints()
		{
			return (int)(Mathf.Abs(energyEffectPower * 0.1f) + Mathf.Abs(sicknessEffectPower) + Mathf.Abs(healthEffectPower));
		}
		#region Character Eat
		[PunRPC]
		public virtual void Ate(int characterId)
		{

			// Runs on every client; myCharacter is still the holder at this point, so comparing it
			// with the eater tells a feed apart from a self-eat.
			Character c = PhotonView.Find(characterId).GetComponent<Character>();
			if (myCharacter != c)
			{
				//point assignment
				myCharacter.ChangeEnergy(healthEffectPower < 0 || sicknessEffectPower > 0 ? feedBadCost : feedCost);
				// Points and achievement stats are awarded only on the feeder's owning client, so
				// the other clients running this RPC do not add them again.
				if (myCharacter.phoView.IsMine)
				{
					//It's the baby being fed by the daddy, note the point value should be calculated here since this is the character that ate the item.
					GameMode.ScorePointPartyPoints(myCharacter, CalculateFeedToBabyPoints(), "Fed Baby " + myName);
					if (onFeedAchievementStat == ProfileSave.AchievementStatId.Pills_Fed)
					{
						// With the achievement cheat setting on, the stat advances by 25 instead
						// of the call's default step.
						if (GameplaySettings_Menu.AchievementCheat)
						{
							WELVERENAchievementManager.IncrementStatForAchievement(myCharacter.LinkedPartyMember, DoctorDaddyAchIden, onFeedAchievementStat, 25);
						}
						else
						{
							WELVERENAchievementManager.IncrementStatForAchievement(myCharacter.LinkedPartyMember, DoctorDaddyAchIden, onFeedAchievementStat);
						}
					}
					else if (onFeedAchievementStat == ProfileSave.AchievementStatId.Fruit_Fed)
					{
						if (GameplaySettings_Menu.AchievementCheat)
						{
							WELVERENAchievementManager.IncrementStatForAchievement(myCharacter.LinkedPartyMember, fruit_based, onFeedAchievementStat, 25);
						}
						else
						{
							WELVERENAchievementManager.IncrementStatForAchievement(myCharacter.LinkedPartyMember, fruit_based, onFeedAchievementStat);
						}
					}
				}
			}
			else 
			{
				//point assingment
				GameMode.ScorePointPartyPoints(c, CalculateEatPoints(), "Ate " + myName);
			}
			
			// From here on myCharacter is the eater, so the effects, sounds and stat changes land
			// on whoever ate.
			myCharacter = c;
			if (myCharacter.characterType == CharacterType.Daddy)
			{
				myFather = myCharacter as Daddy;
			}

			// Skipped for items with no particle systems configured.
			if (eatEffect.particles.Length != 0)
			{
				eatEffect.Play();
			}
			PlayBiteSound();

			// Started on the eater rather than on this item, so the coroutine does not depend on
			// this item staying active after Disable below.
			myCharacter.StartCoroutine(Shrink(4f));
			myCharacter.ChangeHealth(healthEffectPower);
			myCharacter.ChangeSickness(sicknessEffectPower);
			myCharacter.ChangeEnergy(energyEffectPower);
			myCharacter.effector.PlayEffector(eatEffectType);
			if (onEatBuff != null) GetCharacter().buffManager.Buff(onEatBuff, buffDuration);
			// Only Shard items trigger the remove-item animation.
			if (this is Shard) myCharacter.animController.SetTrigger("RemoveItem");
			Disable(false);
		}

		/// <summary>
		/// Plays the optional custom sound, then a baby or daddy bite sound chosen by bite size;
		/// any type other than Baby gets the daddy sound.
		/// </summary>
		protected virtual void PlayBiteSound()
		{
			if (foodEatSound != null) myCharacter.PlaySound(foodEatSound);
			if (biteType == BiteType.Big)
			{
				if (myCharacter.characterType == CharacterType.Baby)
				{
					myCharacter.PlaySound(SoundEvents.BabySoundEvents.Baby_Eat_BigBite.ToString());
				}
				else
				{
					myCharacter.PlaySound(SoundEvents.DaddySoundEvents.Daddy_Eat_Big_Bite.ToString());
				}
			}
			else if (biteType == BiteType.Small)
			{
				if (myCharacter.characterType == CharacterType.Baby)
				{
					myCharacter.PlaySound(SoundEvents.BabySoundEvents.Baby_Eat_SmallBite.ToString());
				}
				else
				{
					myCharacter.PlaySound(SoundEvents.DaddySoundEvents.Daddy_Eat_Small_Bite.ToString());
				}
			}

			Burp();
		}

		[FoldoutAttribute("Edible Sounds", false)]
		public string smallBite01 = "Main_Baby_Eat_SmallBite01";
		[FoldoutAttribute("Edible Sounds", false)]
		public string bigBite01   = "Main_Baby_Eat_BigBite01";
		[FoldoutAttribute("Edible Sounds", false)]
		public string foodEatSound;
		private void Burp() 
		{ 
			// Integer Random.Range excludes the maximum, so it returns 0, 1 or 2 and a burp
			// happens about one time in three.
			if (Random.Range(0, 3) == 0)
			{
				StartCoroutine(BurpCoroutine());
			}
		}

		private IEnumerator BurpCoroutine()
		{
			// The type is captured before the delay, so the chosen burp sound does not follow
			// later changes to myCharacter.
			CharacterType myType = myCharacter.characterType; 
			bool mine = myCharacter.phoView.IsMine;
			yield return new WaitForSeconds(0.3f);

			if (myType == CharacterType.Baby)
			{
				PlaySound(SoundEvents.BabySoundEvents.Baby_Burp.ToString(), true);
			}
			else
			{
				PlaySound(SoundEvents.DaddySoundEvents.Daddy_Burp.ToString(), true);
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Receives animation events: Grab shows the item's meshes, and the feed event does
		/// nothing.
		/// </summary>
		void AnimatorEvent(string eventName)
		{
			if (eventName == grab)
			{
				meshControl.ActivateMeshes();
			}
			else if (eventName == onFeed)
			{

			}
		}

		private void FeedComplete()
		{
			Disable(false);
		}
		#region Daddy Feed Baby

		private string ConsumeSpeed = "ConsumeSpeed";
		private string grab = "Grab";
		private string onFeed = "OF";
		private Daddy daddy;
		private Baby baby;
		private Vector3 babyTeleportPosition;

		[PunRPC]
		public void FeedBaby(int feederId, int beingFedId)
		{
			Daddy feeder = PhotonView.Find(feederId).GetComponent<Daddy>();
			Baby babyToFeed = PhotonView.Find(beingFedId).GetComponent<Baby>();
			StartFeed(feeder, babyToFeed);
		}

		/// <summary>
		/// Stores the daddy and baby, turns the baby kinematic and has the daddy start holding it.
		/// </summary>
		public void StartFeed(Daddy feeder, Baby baby)
		{
			daddy = feeder;
			this.baby = baby;
			baby.SetKinematic(true);
			Vector3 oppositeDir = daddy.transform.position - this.baby.transform.position;
			oppositeDir.y = 0;
			oppositeDir.Normalize();
			Vector3 movePosition = this.baby.transform.position + (oppositeDir * 0.65f);
			Quaternion lookRotation = Quaternion.LookRotation(oppositeDir);
			movePosition.Set(movePosition.x, daddy.transform.position.y, movePosition.z);
			feeder.StartHold(baby);
		}


		/// <summary>
		/// Only stored in the serialized feedState field shown under the Edible Debug foldout.
		/// </summary>
		public enum FeedState
		{
			None,
			WalkingToFeed,
			Feeding,
			Fed
		}
		#endregion

		#region Unparented Items Logic
		[PunRPC]
		public virtual void StartCook()
		{

		}

		[PunRPC]
		public virtual void StopCook()
		{

		}
		#endregion

		/// <summary>
		/// Order matters, because these values index biteTimes and crouchBiteTimes.
		/// </summary>
		public enum BiteType
		{
			Small,
			Big
		}
	}
}
