/*
 * Held flashlight that swaps a lens material and toggles a Light while in use, and on each late
 * update steers a custom IK hand target so the beam follows the camera. Entering use binds the
 * right hand to that custom target. The light turns on only once the right-hand IK weight reaches
 * 1. Leaving use switches it off and puts the frosted material back. Material slot 1 of the
 * renderer is the lens.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class Flashlight : Item
    {
    	//Flashlight!
    	[Foldout("Flashlight Properties, true", false)]
    	public MeshRenderer myFlashlight;
    	public string flashlightOn;
    	public string flashlightOff;
    	public Light flashLight;
    	public Material warmLight;
    	public Material frostedGlassLight;
    	Material[] mats;
    	[SerializeField]
    	private Vector3 posOffset;
    	[SerializeField]
    	private Vector3 rotOffset;

    	bool lightOn = false;

    	protected override void Start()
    	{
    		// Renderer.materials hands back a copy of the array, so it is edited and then assigned
    		// back for the swap to take effect.
    		mats = myFlashlight.materials;
    		mats[1] = frostedGlassLight;
    		myFlashlight.materials = mats;
    		base.Start();
    	}

    	public override void PreStretchLateUpdate()
    	{
    		base.PreStretchLateUpdate();
    		UpdateCustomHandTarget();
    	}

    	protected override void EnterBeingUsedState()
    	{
    		base.EnterBeingUsedState();
    		rightHandTarget = GetCharacter().iKController.commonHandTargets.customTarget;

    	}

    	protected override void UpdateBeingUsedState()
    	{
    		// lightOn limits the switch-on sound and material change to once per use;
    		// ExitBeingUsedState resets it.
    		if (GetCharacter().iKController.GetRightHandWeight() >= 1 && !lightOn)
    		{
    			mats = myFlashlight.materials;
    			flashLight.enabled = true;
    			mats[1] = warmLight;
    			myFlashlight.materials = mats;
    			PlaySound(flashlightOn);
    			lightOn = true;
    		}
    	}

    	protected override void ExitBeingUsedState()
    	{
    		base.ExitBeingUsedState();

    		mats = myFlashlight.materials;
    		flashLight.enabled = false;
    		rightHandTarget = null;
    		mats[1] = frostedGlassLight;
    		myFlashlight.materials = mats;
    		PlaySound(flashlightOff);
    		lightOn = false;

    	}

    	void UpdateCustomHandTarget()
    	{




    		Transform camT = GetCharacter().cameras.GetCurrentTransform();
    		Transform obj = myFlashlight.transform;

    		// Daddy characters get larger forward, vertical and chest offsets than every other
    		// type.
    		float extraX = GetCharacter().characterType == CharacterType.Daddy ? 1.25f : 0.4f;
    		float extraY = GetCharacter().characterType == CharacterType.Daddy ? 1f : 0.5f;
    		float extraZ = GetCharacter().characterType == CharacterType.Daddy ? .5f : .1f;
    			
    		Vector3 finalPos;

    		// Camera mode 0 places the hand in front of the camera; any other mode anchors it at
    		// the chest bone instead.
    		if ((int)GetCharacter().cameras.GetMode() == 0)
    		{
    			finalPos = GetCharacter().cameras.GetCurrentPosition() +
    				GetCharacter().cameras.GetForwardVector() * extraX +
    				posOffset.x * camT.right +
    				posOffset.y * camT.up * extraY +
    				posOffset.z * camT.forward;
    		}
    		else
    		{
    			finalPos = GetCharacter().animController.GetBone(HumanBodyBones.Chest).position +
    				GetCharacter().cameras.GetForwardVector() * extraZ +
    				camT.right * .3f +
    				camT.forward * .25f;
    		}
    		GetCharacter().iKController.commonHandTargets.SetCustomHandTargetPosition(finalPos);

    		// Aims the hand so the light faces a point 10 units along the camera's forward, then
    		// applies rotOffset on top.
    		GetCharacter().iKController.commonHandTargets.SetCustomHandTargetRotation( Quaternion.LookRotation((GetCharacter().cameras.GetCurrentPosition() + (GetCharacter().cameras.GetCurrentForwardVector() * 10)) - flashLight.transform.position) * Quaternion.Euler(rotOffset));

    		
    	}

    }
}
