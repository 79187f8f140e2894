/*
 * Builds a character's visible body by picking a model, hat and glasses by display name from the
 * skin lists. SetSkin replaces the model under the IKController's transform, hooks it into the
 * owning Character's animator, skins and ragdoll muscles, and then reattaches any existing hat and
 * glasses to the new model's holders. SetupFromSave drives all three setters from the saved baby
 * or dad fields. Menu models additionally attach body-part children and get a HeadControl.
 */
using UnityEngine;
using System;

namespace WELVEREN
{
    public class ModelSwapper : MonoBehaviour
    {
        /// <summary>
        /// The list entry for the current model; used for the same-name check in SetSkin, the
        /// UseSkinColor test and duplicating the model.
        /// </summary>
        Skin_Data currentSkin_data;
        public Skin_Color skinColorData;
        public Skin_List skinList, hatList, glassesList;
        /// <summary>
        /// isBaby selects which saved fields SetupFromSave uses; isMenuModel turns on the body-part
        /// attachment and HeadControl setup in SetSkin.
        /// </summary>
        public bool isBaby, isMenuModel;
        IKController iKController;
        /// <summary>
        /// Set only when SetSkin receives a non-null character, and kept for later calls that pass
        /// none.
        /// </summary>
        Character myCharacter;

        #region Custom Model
        BabyMesh currentModel;
        GameObject currentHat, currentGlasses;
        Skin_Data currentHat_data, currentGlasses_data;
        #endregion
        public Skin_Data defaultBaby;
        public Skin_Data defaultDaddy;
        public Skin_Data CurrentSkin { get { return currentSkin_data; } }
        HeadControl headControl;

        /// <summary>
        /// The last color value applied by UpdateSkinColor other than -1.
        /// </summary>
        public float lastColorGradientValue { get; private set; }

        public void SetupFromSave(CustomizationSave customSave)
        {
            if (isBaby)
            {
                SetSkin(customSave.babySkinName, customSave.babySkinColor);
                SetHat(customSave.babyHatName);
                SetGlasses(customSave.babyGlassesName);
            }
            else
            {
                SetSkin(customSave.dadSkinName, customSave.daddySkinColor);
                SetHat(customSave.dadHatName);
                SetGlasses(customSave.dadGlassesName);
            }
            // Head control is switched off after loading because SetSkin enables it for menu
            // models.
            SetHeadControlEnabled(false);
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive match on skinDisplayName; the first match
        /// wins and null means no entry has that name.
        /// </summary>
        Skin_Data GetDataFromName(Skin_List skinList, string SkinName)
        {
            for (int i = 0; i < skinList.skins.Length; i++)
            {
                if (SkinName == skinList.skins[i].skinDisplayName)
                {
                    return skinList.skins[i];
                }
            }

            return null;
        }

        public void SetSkin(string SkinName, float colorGradientValue, Character character = null)
        {
            if(character)
                myCharacter = character;
            if (currentModel != null)
            {
                // Same model name: only the color changes and the existing model, hat and glasses
                // are kept.
                if (currentSkin_data.skinDisplayName == SkinName)
                {
                    UpdateSkinColor(colorGradientValue);
                    return;
                }

                // Hat and glasses hang under holders inside the model, so they are moved out first
                // to survive the destroy below; PositionHat and PositionGlasses reattach them
                // later.
                if (currentHat != null) currentHat.transform.parent = HierarchyManager.Temporary;
                if (currentGlasses != null) currentGlasses.transform.parent = HierarchyManager.Temporary;

                Destroy(currentModel.gameObject);
            }

            // An unknown name returns here with the old model already destroyed and no new one
            // built.
            currentSkin_data = GetDataFromName(skinList, SkinName);

            if (currentSkin_data == null)
                return;

            //instantiate model

            GameObject prefab = currentSkin_data.SkinPrefab;
            iKController = GetComponent<IKController>();
            if (isBaby)
                currentModel = Instantiate(prefab, iKController.transform).GetComponent<BabyMesh>();
            else
                currentModel = Instantiate(prefab, iKController.transform).GetComponent<BabyMesh>();
            // Resets the local transform so the model sits exactly on the IKController's origin
            // whatever the prefab stored.
            currentModel.transform.localScale = Vector3.one;
            currentModel.transform.localPosition = Vector3.zero;
            currentModel.transform.localRotation = Quaternion.identity;

            // With an owning character, its animator controller reference, skin meshes, head
            // meshes and the IK link are all moved to the new model.
            if (myCharacter)
            {
                myCharacter.animController = currentModel.GetComponentInChildren<AnimatorController>(true);
                myCharacter.skinControl.SetSkins(currentModel.skinMeshes);
                myCharacter.skinControl.SetHeads(currentModel.headMeshes);
                iKController.myCharacter = myCharacter;
            }

            // Copies the state machine from the IKController's own Animator so the new model runs
            // the same animation setup.
            currentModel.anim.runtimeAnimatorController = iKController.GetComponent<Animator>().runtimeAnimatorController;

            currentModel.SetActive(true, myCharacter, iKController);
            if (myCharacter)
            {
                // The puppet master is retargeted to the new model's animator and its muscles
                // rebound before being enabled.
                myCharacter.ragdoll.puppetMaster.targetRoot = currentModel.anim.transform;
                SetPuppetMasterTargets();
                myCharacter.ragdoll.puppetMaster.enabled = true;
            }

            if (isMenuModel)
            {
                // Includes inactive children; only those with no body-part target are attached
                // here, using the IK controller and the new animator.
                ChildMeToBodyPart[] children = GetComponentsInChildren<ChildMeToBodyPart>(true);
                for(int i = 0; i < children.Length; i++)
                {
                    if (children[i].bodyPartTarget == ChildMeToBodyPart.BodyPartTarget.None)
                    {
                        children[i].Child(iKController, currentModel.anim);
                    }
                }
            }

            // Reattaches a hat or glasses kept from the previous model; each call returns early if
            // there is none.
            PositionHat();
            PositionGlasses();

            if (isMenuModel)
            {
                // Head control is added to the new model's animator object; dad models get the
                // customization settings set to full head weight with no clamping.
                headControl = currentModel.GetComponentInChildren<Animator>().gameObject.AddComponent<HeadControl>();
                if (headControl != null && !isBaby && headControl.customizationHeadControl != null)
                {
                    headControl.customizationHeadControl.zDistance = 1f;
                    headControl.customizationHeadControl.headWeight = 1f;
                    headControl.customizationHeadControl.clampWeight = 0f;
                }
                SetHeadControlEnabled(true);
            }

            // The color is applied last, once the new model exists.
            UpdateSkinColor(colorGradientValue);
        }

        void ModelSwapper_completed(AsyncOperation obj)
        {
         
        }



        public void UpdateSkinColor(float skinColor)
        {
            // -1 means leave the current color unchanged and also leaves lastColorGradientValue as
            // it was.
            if (skinColor == -1)
                return;
            lastColorGradientValue = skinColor;
            // The value is a gradient position: 0.5 picks the color at the gradient's midpoint,
            // and the raw value is passed along too.
            if (currentSkin_data.UseSkinColor)
                currentModel.SetSkinColor(skinColorData.skinColorGradient.Evaluate(skinColor), skinColor);
        }

        public void SetHat(string HatName)
        {
            // Asking for the hat already worn does nothing; otherwise the model's hat record is
            // cleared and the old hat destroyed.
            if (currentHat != null)
            {
                if (currentHat_data.skinDisplayName == HatName)
                {
                    return;
                }
                if (GetBabyMesh() != null) GetBabyMesh().UpdatedHat("");
                Destroy(currentHat.gameObject);
            }

            // An empty name or a name not in hatList leaves the character without a hat.
            if (String.IsNullOrEmpty(HatName))
            {
                if (GetBabyMesh() != null) GetBabyMesh().UpdatedHat("");
                return;
            }

            currentHat_data = GetDataFromName(hatList, HatName);

            if (currentHat_data == null)
            {
                if (GetBabyMesh() != null) GetBabyMesh().UpdatedHat("");
                return;
            }
            GameObject prefab = currentHat_data.SkinPrefab;
            // A list entry with no prefab returns silently.
            if (prefab == null)
                return;
            currentHat = Instantiate(prefab);
            PositionHat();
        }

        void PositionHat()
        {
            if (currentHat == null)
                return;

            // Without a model or holder the hat stays where it is until a later PositionHat call.
            if (currentModel == null || currentModel.hatHolder == null)
                return;

            currentHat.transform.parent = currentModel.hatHolder.transform;
            currentHat.transform.LocalReset();

            // Only runs when no GameMode instance exists.
            if (GameMode.instance == null && currentHat.GetComponent<SkinTransform>())
            {
                currentHat.GetComponent<SkinTransform>().SetMeshParent(this);
            }

            // Passes the instance's GameObject name, which after Instantiate carries a "(Clone)"
            // suffix, not the list display name.
            GetBabyMesh().UpdatedHat(currentHat.gameObject.name);
        }

        public void SetGlasses(string GlassesName)
        {
            // Same flow as SetHat, except the model is not told about glasses changes.
            if (currentGlasses != null)
            {
                if (GlassesName == currentGlasses_data.skinDisplayName)
                {
                    return;
                }
                Destroy(currentGlasses.gameObject);
            }

            if (String.IsNullOrEmpty(GlassesName))
                return;

            currentGlasses_data = GetDataFromName(glassesList, GlassesName);

            if (currentGlasses_data == null)
                return;

            GameObject prefab = currentGlasses_data.SkinPrefab;
            if (prefab == null)
                return;
            currentGlasses = Instantiate(prefab);
            PositionGlasses();
        }

        void PositionGlasses()
        {
            if (currentGlasses == null)
                return;

            if (currentModel == null || currentModel.glassesHolder == null)
                return;

            currentGlasses.transform.parent = currentModel.glassesHolder.transform;
            currentGlasses.transform.LocalReset();

            if (GameMode.instance == null && currentGlasses.GetComponent<SkinTransform>())
            {
                currentGlasses.GetComponent<SkinTransform>().SetMeshParent(this);
            }
        }

        /// <summary>
        /// Both animator forwarders do nothing while no model exists.
        /// </summary>
        public void SetTrigger(string trigger)
        {
            if (currentModel != null)
                currentModel.anim.SetTrigger(trigger);
        }

        public void SetBool(string boolName, bool boolValue)
        {
            if (currentModel != null)
                currentModel.anim.SetBool(boolName, boolValue);
        }

        /// <summary>
        /// The camera and hand getters read the current model with no null check, so they need
        /// SetSkin to have built a model first.
        /// </summary>
        public Transform GetCameraPosTarget()
        {
            return currentModel.cameraPosTarget;
        }

        public Transform GetFPSCameraPos()
        {
            return currentModel.fpsCameraPos;
        }

        public Transform GetFPSCameraPos2()
        {
            return currentModel.fpsCameraPos2;
        }

        public Transform GetRightHandPos()
        {
            return currentModel.anim.GetBoneTransform(HumanBodyBones.RightHand);
        }

        /// <summary>
        /// The muscle indices follow a fixed order, hips, left leg, right leg, chest, left arm,
        /// head, right arm, and need the puppet master to have at least 15 muscles laid out in that
        /// order.
        /// </summary>
        void SetPuppetMasterTargets()
        {
            myCharacter.ragdoll.puppetMaster.muscles[0].target = currentModel.animController.GetBone(HumanBodyBones.Hips);
            myCharacter.ragdoll.puppetMaster.muscles[1].target = currentModel.animController.GetBone(HumanBodyBones.LeftUpperLeg);
            myCharacter.ragdoll.puppetMaster.muscles[2].target = currentModel.animController.GetBone(HumanBodyBones.LeftLowerLeg);
            myCharacter.ragdoll.puppetMaster.muscles[3].target = currentModel.animController.GetBone(HumanBodyBones.LeftFoot);
            myCharacter.ragdoll.puppetMaster.muscles[4].target = currentModel.animController.GetBone(HumanBodyBones.RightUpperLeg);
            myCharacter.ragdoll.puppetMaster.muscles[5].target = currentModel.animController.GetBone(HumanBodyBones.RightLowerLeg);
            myCharacter.ragdoll.puppetMaster.muscles[6].target = currentModel.animController.GetBone(HumanBodyBones.RightFoot);
            myCharacter.ragdoll.puppetMaster.muscles[7].target = currentModel.animController.GetBone(HumanBodyBones.Chest);
            myCharacter.ragdoll.puppetMaster.muscles[8].target = currentModel.animController.GetBone(HumanBodyBones.LeftUpperArm);
            myCharacter.ragdoll.puppetMaster.muscles[9].target = currentModel.animController.GetBone(HumanBodyBones.LeftLowerArm);
            myCharacter.ragdoll.puppetMaster.muscles[10].target = currentModel.animController.GetBone(HumanBodyBones.LeftHand);
            myCharacter.ragdoll.puppetMaster.muscles[11].target = currentModel.animController.GetBone(HumanBodyBones.Head);
            myCharacter.ragdoll.puppetMaster.muscles[12].target = currentModel.animController.GetBone(HumanBodyBones.RightUpperArm);
            myCharacter.ragdoll.puppetMaster.muscles[13].target = currentModel.animController.GetBone(HumanBodyBones.RightLowerArm);
            myCharacter.ragdoll.puppetMaster.muscles[14].target = currentModel.animController.GetBone(HumanBodyBones.RightHand);
        }

        /// <summary>
        /// Hides the model without destroying it or clearing currentModel.
        /// </summary>
        void ClearCurrentModel()
        {
            if (currentModel != null)
                currentModel.gameObject.SetActive(false);
        }

        public void SetHeadControlEnabled(bool toggle)
        {
            // A no-op when no HeadControl was added, as for models that are not menu models.
            headControl?.ToggleActive(toggle);
        }

        public GameObject GetCurrentHat()
        {
            return currentHat;
        }

        public GameObject GetCurrentGlasses()
        {
            return currentGlasses;
        }

        public HeadControl GetHeadControl()
        {
            return headControl;
        }

        public BabyMesh GetBabyMesh()
        {
            return currentModel;
        }

        /// <summary>
        /// Both head control presets need a HeadControl, which only menu models get.
        /// </summary>
        public void SetHeadControlAsOptions()
        {
            headControl.SetHeadControlSettings(headControl.optionsHeadControl);
        }

        public void SetHeadControlAsCustomization()
        {
            headControl.SetHeadControlSettings(headControl.customizationHeadControl);
        }

        public Transform GetDuplicateCharacterModel()
        {
            // Creates a fresh copy of the current skin prefab under the IK transform, without the
            // color, hat, glasses or character wiring that SetSkin applies.
            return Instantiate(currentSkin_data.SkinPrefab, iKController.transform).transform;
        }
    }
}
