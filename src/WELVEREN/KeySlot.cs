/*
 * Slot holding at most one Key. An empty slot accepts a character whose current item is a Key.
 * Interacting with a filled slot passes the interaction to the key and empties the slot. Both
 * choices are made only on the client that owns the interacting character. The result is shared as
 * the key's PhotonView ID, or -1 for none. SetKey is where hasKey and currentKey change, and it
 * seats an inserted key at keyPosition.
 */
namespace WELVEREN
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Photon.Pun;
	using UnityEngine.Events;

	public class KeySlot : Interactable
	{
		[SerializeField]
		private string Insert_SOUND = "Insertion";

		[Homebrew.Foldout("Debug", false)]
		[SerializeField]
		protected Key currentKey = default;

		[Homebrew.Foldout("Debug", false)]
		[SerializeField]
		bool hasKey = default;

		[Homebrew.Foldout("Setup", false)]
		[SerializeField]
		Transform keyPosition = default;
		
		[SerializeField]
		[Homebrew.Foldout("Point Party", false)]
		int points;

		[SerializeField]
		[Homebrew.Foldout("Point Party", false)]
		string pointMessage = "Inserted Key";

		bool pointAwarded = false;

		string removeKey = "Car_Key_Out";

		const string insert = "Insert";
		const string takeKey = "Take Key";

		public bool HasKey { get { return hasKey; } }

		protected override void Start()
		{
			base.Start();
			
			if (currentKey != null)
			{
				StartCoroutine(SetKey());
			}
		}

		protected override void InitializeDetectedMessages()
		{
			SetDetectedMessages(
				new string[]
				{
					insert
				});

			SetDetectedControls(new GameControlSprite.Control[]
				{
					GameControlSprite.Control.Interact
				});
		}

		IEnumerator SetKey()
		{
			// Seats an inspector-assigned key one frame after Start rather than during it.
			yield return null;
			SetKey(currentKey);
		}

		public override void Interact(Character character)
		{
			// A filled slot always allows interaction so the key can be taken; an empty one needs
			// a Key in hand, otherwise the character shrugs.
			if (currentKey != null || character.inventory.curItem is Key)
			{
				base.Interact(character);
				return;
			}
			
			character.animController.SetTrigger("Shrug");
		}

		protected override void Update()
		{
			base.Update();
			
			//if there is a key, and the key has a character parent
			if (currentKey != null)
			{
				if (currentKey.myCharacter != null)
				{
					SetKey(null);
				}
			}
		}

		public override bool IsDetectableByCharacter(Character detector)
		{
			return base.IsDetectableByCharacter(detector);
		}

		public override void Detected(Character c)
		{
			string message = currentKey != null ? takeKey : insert;
			SetUIInfo(message, 0);

			base.Detected(c);
		}

		protected override void CompleteInteraction()
		{
			var ch = Interacting;
			if (ch.phoView.IsMine)
			{
				if (currentKey == null)
				{
					if (ch.inventory.curItem is Key)
					{
						//Extra points if killer is the first to put in key
						if(ch.characterType == CharacterType.Baby && !pointAwarded)
						{
							GameMode.ScorePointPartyPoints(Interacting, 250, pointMessage);
							pointAwarded = true;
						}
						else
						{
							GameMode.ScorePointPartyPoints(Interacting, points, pointMessage);
						}	

						SetKey(ch.inventory.curItem as Key);
					}
				}
				else
				{
					currentKey.Interact(Interacting);
					PlaySound(removeKey);
					SetKey(null);
				}
			}

			base.CompleteInteraction();
		}

		protected override void WriteStream(PhotonStream stream)
		{
			base.WriteStream(stream);

			if (currentKey)
			{
				stream.SendNext(currentKey.phoView.ViewID);
			}
			else
			{
				stream.SendNext(-1);
			}
		}

		protected override void ReadStream(PhotonStream stream)
		{
			base.ReadStream(stream);

			int c = (int)stream.ReceiveNext();
			if (c == -1)
			{
				SetKey(null);
			}
			else if (currentKey == null || currentKey.phoView.ViewID != c)
			{
				// A new ID is looked up only when it differs from the held key, so an unchanged
				// key is not re-seated and its sound not replayed on every read.
				SetKey(PhotonView.Find(c).GetComponent<Key>());
			}
		}

		public void SetKey(Key key)
		{
			if (key == null)
			{
				hasKey = false;
				currentKey = null;
			}
			else
			{
				hasKey = true;
				currentKey = key;

				// The key is dropped and made undetectable before being parented, so it cannot be
				// picked up while it sits in the slot.
				currentKey.Drop();
				currentKey.SetStateUndetectable();

				currentKey.transform.parent = keyPosition;
				currentKey.transform.localPosition = Vector3.zero;
				currentKey.transform.localRotation = Quaternion.identity;

				PlaySound(Insert_SOUND);
			}
		}
	}
}
