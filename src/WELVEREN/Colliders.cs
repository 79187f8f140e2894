/*
 * Groups a set of Unity colliders with an optional holder transform and applies bulk operations to
 * every entry: toggling their GameObjects, trigger flags, layers and tags, ignoring collisions,
 * and checking or removing members. Set fills the array only when it is empty, while ForceSet
 * overwrites it. The activeColliders flag is changed by Set, Activate and Deactivate. GetUIHeight
 * computes the largest non-trigger extent once and caches it in length. Only Activate and
 * Deactivate skip null entries, so every other loop needs each slot to hold a live collider.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
	[Serializable]
	public class Colliders
	{
		/// <summary>
		/// Reports the stored flag, not the real GameObject state; Set makes it true even when
		/// newColliders is null.
		/// </summary>
		public bool IsActive()
		{
			return this.activeColliders;
		}

		/// <summary>
		/// Keeps an existing non-empty array, so colliders assigned in the inspector win over
		/// newColliders. The holder is replaced only when newColliders is non-null, but the flag
		/// becomes true in every case.
		/// </summary>
		public void Set(Collider[] newColliders, Transform newColliderHolder)
		{
			if (newColliders != null)
			{
				if (this.colliders == null || this.colliders.Length == 0)
				{
					this.colliders = newColliders;
				}
				this.colliderHolder = newColliderHolder;
			}
			this.activeColliders = true;
		}

		/// <summary>
		/// Replaces the array whenever newColliders is non-null; newColliderHolder is ignored and
		/// the active flag is left as it was.
		/// </summary>
		public void ForceSet(Collider[] newColliders, Transform newColliderHolder)
		{
			if (newColliders != null)
			{
				this.colliders = newColliders;
			}
		}

		/// <summary>
		/// Turns off each collider's whole GameObject, so every other component on that object
		/// stops too.
		/// </summary>
		public virtual void Deactivate()
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				if (!(this.colliders[i] == null))
				{
					this.colliders[i].gameObject.SetActive(false);
				}
			}
			this.activeColliders = false;
		}

		public void MakeTrigger()
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				this.colliders[i].isTrigger = true;
			}
		}

		public void MakeNonTrigger()
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				this.colliders[i].isTrigger = false;
			}
		}

		/// <summary>
		/// Also re-enables the collider component itself, which undoes a disable made on the
		/// collider directly and not only one made by Deactivate.
		/// </summary>
		public virtual void Activate()
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				if (!(this.colliders[i] == null))
				{
					this.colliders[i].gameObject.SetActive(true);
					this.colliders[i].enabled = true;
				}
			}
			this.activeColliders = true;
		}

		public void SetLayers(int newLayer)
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				this.colliders[i].gameObject.layer = newLayer;
			}
		}

		/// <summary>
		/// Moves the holder, not the individual colliders, under newParent and snaps it to the
		/// parent's origin and orientation; without a holder nothing happens.
		/// </summary>
		public void ChangeParent(Transform newParent)
		{
			if (this.colliderHolder == null)
			{
				return;
			}
			this.colliderHolder.parent = newParent;
			this.colliderHolder.transform.localPosition = Vector3.zero;
			this.colliderHolder.transform.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Returns the largest non-trigger local size: a box's largest axis, a sphere's diameter, a
		/// capsule's height when aligned on Y (direction 1) or its diameter when aligned on Z
		/// (direction 2). X-aligned capsules and other collider types add nothing. Example: a
		/// 1×2×0.5 box and a sphere of radius 1.5 give 3. The result is cached, and a result of 0
		/// is recomputed on every call.
		/// </summary>
		public float GetUIHeight()
		{
			if (this.length == 0f)
			{
				for (int i = 0; i < this.colliders.Length; i++)
				{
					if (this.colliders[i].GetType() == typeof(BoxCollider))
					{
						BoxCollider boxCollider = this.colliders[i] as BoxCollider;
						if (!boxCollider.isTrigger)
						{
							if (boxCollider.size.x > this.length)
							{
								this.length = boxCollider.size.x;
							}
							if (boxCollider.size.y > this.length)
							{
								this.length = boxCollider.size.y;
							}
							if (boxCollider.size.z > this.length)
							{
								this.length = boxCollider.size.z;
							}
						}
					}
					else if (this.colliders[i].GetType() == typeof(SphereCollider))
					{
						SphereCollider sphereCollider = this.colliders[i] as SphereCollider;
						if (!sphereCollider.isTrigger && sphereCollider.radius * 2f > this.length)
						{
							this.length = sphereCollider.radius * 2f;
						}
					}
					else if (this.colliders[i].GetType() == typeof(CapsuleCollider))
					{
						CapsuleCollider capsuleCollider = this.colliders[i] as CapsuleCollider;
						if (!capsuleCollider.isTrigger)
						{
							if (capsuleCollider.direction == 1)
							{
								if (capsuleCollider.height > this.length)
								{
									this.length = capsuleCollider.height;
								}
							}
							else if (capsuleCollider.direction == 2 && capsuleCollider.radius * 2f > this.length)
							{
								this.length = capsuleCollider.radius * 2f;
							}
						}
					}
				}
			}
			return this.length;
		}

		/// <summary>
		/// Sets the ignore state for every pair across both arrays, so the work grows with the
		/// product of their lengths.
		/// </summary>
		public void IgnoreColliders(Collider[] collidersToIgnore, bool ignore = true)
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				for (int j = 0; j < collidersToIgnore.Length; j++)
				{
					Physics.IgnoreCollision(this.colliders[i], collidersToIgnore[j], ignore);
				}
			}
		}

		public void SetTags(string tag)
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				this.colliders[i].tag = tag;
			}
		}

		public bool ContainsCollider(Collider col)
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				if (this.colliders[i] == col)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shifts later entries down one slot and shrinks the array by one, keeping order. Only the
		/// first match is removed; a collider that is absent leaves the array untouched.
		/// </summary>
		public void Remove(Collider toRemove)
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				if (this.colliders[i] == toRemove)
				{
					for (int j = i; j < this.colliders.Length - 1; j++)
					{
						this.colliders[j] = this.colliders[j + 1];
					}
					Array.Resize<Collider>(ref this.colliders, this.colliders.Length - 1);
					return;
				}
			}
		}

		[HideInInspector]
		public Transform colliderHolder;

		public Collider[] colliders;

		[SerializeField]
		private bool activeColliders;

		/// <summary>
		/// Cached result of GetUIHeight; 0 means it has not been computed yet.
		/// </summary>
		private float length;
	}
}
