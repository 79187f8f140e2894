/*
 * Shared pool of network-synchronized fires. The client owning the creating character broadcasts
 * an RPC, and each client then reuses a pooled fire, recycles the oldest live fire when over the
 * limit, or instantiates a new one, tracking it in liveFires. Fires return through PoolFire when
 * disabled, and when the local player extinguishes the last live fire, an RPC puts out every
 * remaining fire on all clients. Fires that are close together share one FireSound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELVEREN
{
	public class FirePool : MonoBehaviour 
	{
		public static FirePool instance;
		public Fire myFire;
		public PhotonView phoView;
		public Stack<Fire> firePool;
		[Foldout("Debug")]
		public List<Fire> liveFires;
		[Foldout("Debug")]
		public List<Fire> pooledFiresDebug = new List<Fire>();
		public int MAX_FIRES = 50;
		public List<FireSound> activeFireSounds;
		float fireRange = 2;
		void Awake()
		{
			// Only the first FirePool becomes the singleton, and the RPC handlers work on that
			// instance's lists.
			if(instance == null)
			{
				instance = this;
				DontDestroyOnLoad(this);
			}
			liveFires = new List<Fire>();
			firePool = new Stack<Fire>();
		}

		public void CreatePooledFire(Character creator,Vector3 position, Quaternion rotation = default(Quaternion), Vector3 force = default(Vector3))
		{
			if (!creator.phoView.IsMine)
				return;

			phoView.RPC("CreatePooledFireRPC", RpcTarget.All, position, rotation, force);

		}

		[PunRPC]
		public void CreatePooledFireRPC(Vector3 position, Quaternion rotation,Vector3 force = default(Vector3))
		{
			
			// Three cases are checked in order. A pooled fire is reused first. If none is pooled
			// and liveFires holds more than MAX_FIRES, the oldest fire moves to the new position
			// and to the end of the list. Otherwise a new fire is instantiated, so with MAX_FIRES
			// 50, new fires are created until 51 are live.
			if (instance.firePool.Count > 0)
			{
				Fire r = instance.firePool.Pop();
				r.transform.position = position;
				r.gameObject.SetActive(true);
				instance.pooledFiresDebug.Remove(r);
				instance.liveFires.Add(r);
				CalculateFireSound(r);
			}
			else if(instance.liveFires.Count > instance.MAX_FIRES)
			{
				Debug.Log("MAX FIRES REACHED");
				Fire moved = instance.liveFires[0];
				instance.liveFires.RemoveAt(0);
				instance.liveFires.Add(moved);
				moved.transform.position = position;
				CalculateFireSound(moved);
			}
			else
			{
				Fire f = Instantiate<Fire>(instance.myFire);
				f.GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
				f.transform.position = position;
				f.gameObject.SetActive(true);
				CalculateFireSound(f);
				instance.liveFires.Add(f);
			}
		}

		public void PoolFire(Fire toPool,Player extinguisher)
		{
			instance.firePool.Push(toPool);
			instance.pooledFiresDebug.Add(toPool);
			instance.liveFires.Remove(toPool);
			if ((instance.liveFires.Count == 0) && extinguisher != null && extinguisher.IsLocal)
			{
				Debug.Log("EXTINGUISHING ALL FIRES");
				instance.phoView.RPC("ExtinguishAllFires", RpcTarget.All);
			}
		}

		void CalculateFireSound(Fire newFire)
		{
			// The first sound within fireRange is reused. For example, a fire 1.5 units from an
			// existing sound joins it, while a fire 3 units away gets a new sound at its own
			// position.
			for (int i = 0; i < activeFireSounds.Count; i++)
			{
				if (Vector3.Distance(newFire.transform.position, activeFireSounds[i].transform.position) < fireRange)
				{
					newFire.SetFireSound(activeFireSounds[i]);
					return;
				}
			}

			newFire.SetFireSound(GetNewFireSound(newFire.transform.position));
		}

		FireSound GetNewFireSound(Vector3 position)
		{
			FireSound newSound = new GameObject("FireSound").AddComponent<FireSound>();
			newSound.transform.position = position;
			activeFireSounds.Add(newSound);
			return newSound;
		}
				
		[PunRPC]
		public void ExtinguishAllFires()
		{
			Debug.Log("All fires have cleared");
			for(int i = 0; i < liveFires.Count; i++)
			{								
				if (liveFires[i].gameObject.activeSelf)
				{					
					// The master client is passed as the extinguisher.
					liveFires[i].Extinguish(PhotonNetwork.MasterClient);
				}
			}	
		}
	}
}
