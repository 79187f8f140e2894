using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public static class ExtensionMethods
    {
        public static void LockMotionAndRotation(this ConfigurableJoint joint, bool lockMotion = true)
        {
            joint.xMotion = lockMotion ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;
            joint.yMotion = lockMotion ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;
            joint.zMotion = lockMotion ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;

            joint.angularXMotion = lockMotion ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;
            joint.angularYMotion = lockMotion ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;
            joint.angularZMotion = lockMotion ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;
        }

        public static void SetProgress(this RectTransform progressHandle, float percentage, float ratio)
        {
            Vector3 percentageScale = new Vector3(percentage * ratio, 1, 1);
            progressHandle.localScale = percentageScale;
        }

        public static void SetProgressLerped(this RectTransform progressHandle, float percentage, float ratio)
        {
            Vector3 percentageScale = new(percentage * ratio, 1, 1);
            progressHandle.localScale = Vector3.Lerp(progressHandle.localScale, percentageScale, Time.deltaTime * 25);
        }

        public static string ConvertToTimeString(this float time)
        {
            return string.Format("{0}:{1:00}", (int)time / 60, (int)time % 60);
        }

        public static void SetLayerRecursively(this GameObject obj, int layer)
        {
            obj.layer = layer;

            for (int i = 0; i < obj.transform.childCount; i++)
            {
                SetLayerRecursively(obj.transform.GetChild(i).gameObject, layer);
            }
        }

        public static void SetTagRecursively(this GameObject obj, string newTag)
        {
            obj.tag = newTag;

            foreach (Transform trans in obj.transform)
            {
                SetTagRecursively(trans.gameObject, newTag);
            }
        }

        public static IEnumerator Fade(this Text textComponent, string text, float duration)
        {
            textComponent.text = text;

            float timer = 0f;
            textComponent.color = Color.white;
            Color fade = textComponent.color;

            while (timer < 1f)
            {
                timer = timer + (Time.deltaTime / duration);
                fade.a = 1f - timer;
                textComponent.color = fade;
                yield return null;
            }

            textComponent.text = string.Empty;
        }

        public static AudioSourceHandler GetAudioSourceHandler(this GameObject myGameObject, string myName)
        {
            if (myGameObject.transform.GetChildRecursivly(myName))
            {
                AudioSourceHandler dynamicSound = myGameObject.transform.GetChildRecursivly(myName).GetComponent<AudioSourceHandler>();
                if (dynamicSound != null)
                {
                    return dynamicSound;
                }
            }
            Debug.LogWarning("Please Add '" + myName + "' AudioSource");
            return null;
        }

        public static string GetParameterName<T>(T item) where T : class
        {
            if (item == null)
                return string.Empty;

            return typeof(T).GetProperties()[0].Name;
        }

        public static Transform GetChildRecursivly(this Transform transform, string myName)
        {
            if (transform.name.Equals(myName))
            {
                return transform;
            }
            foreach (Transform child in transform)
            {
                Transform grandchild = child.GetChildRecursivly(myName);
                if (grandchild != null)
                {
                    return grandchild;
                }
            }
            return null;
        }

        public static IEnumerator ShrinkTowardsTarget(this Transform transform, Transform target, float time)
        {
            float timer = 0;

            while (timer < 1)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, timer);
                transform.position = Vector3.Lerp(transform.position, target.position, timer);
                timer += (Time.deltaTime / time);
                yield return null;
            }

            transform.localScale = Vector3.zero;
            transform.position = target.position;
        }

        public static void LocalReset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static IEnumerator LerpToRotation(this Transform transform, Quaternion startRot, Quaternion targetRot, float time)
        {
            float timer = 0;
            float inverseTime = 1 / time;

            while (timer <= 1)
            {
                transform.rotation = Quaternion.Lerp(startRot, targetRot, timer);
                timer += (Time.deltaTime * inverseTime);
                yield return null;
            }

            transform.rotation = targetRot;
        }

        public static IEnumerator LerpToLocalRotation(this Transform transform, Quaternion startRot, Quaternion targetRot, float time)
        {
            float timer = 0;
            float inverseTime = 1 / time;

            while (timer <= 1)
            {
                transform.localRotation = Quaternion.Lerp(startRot, targetRot, timer);
                timer += (Time.deltaTime * inverseTime);
                yield return null;
            }

            transform.localRotation = targetRot;
        }

        public static float Map(this float toMap, float inMin, float inMax, float outMin, float outMax)
        {
            toMap = Mathf.Max(inMin, Mathf.Min(toMap, inMax));
            return ((toMap - inMin) * (outMax - outMin)) / (inMax - inMin) + outMin;
        }

        public static IEnumerator LerpToPosition(this Transform transform, Vector3 startPosition, Vector3 targetPosition, float time)
        {
            float timer = 0;
            float inverseTime = 1 / time;

            while (timer < 1)
            {
                transform.position = Vector3.Lerp(startPosition, targetPosition, timer);
                timer += (Time.deltaTime * inverseTime);
                yield return null;
            }

            transform.position = targetPosition;
        }

        public static IEnumerator LerpToPosition(this Transform transform, Vector3 targetPoint, float lerpRate)
        {
            while (true)
            {
                transform.position = Vector3.Lerp(transform.position, targetPoint, lerpRate * Time.deltaTime);
                yield return null;
            }
        }

        public static IEnumerator LerpToPositionAndRotation(this Transform transform, Vector3 startPos, Vector3 targetPos, Quaternion startRot, Quaternion targetRot, float time)
        {
            float inverseTime = 1 / time;
            float timer = 0;
            while (timer < 1)
            {
                transform.position = Vector3.Lerp(startPos, targetPos, timer);
                transform.rotation = Quaternion.Lerp(startRot, targetRot, timer);
                timer += (Time.deltaTime * inverseTime);
                yield return null;
            }

            transform.position = targetPos;
            transform.rotation = targetRot;
        }

        public static Vector3 Clamped(this Vector3 vector3, float minMag, float maxMag)
        {
            if (vector3.magnitude > maxMag)
            {
                return Vector3.ClampMagnitude(vector3, maxMag);
            }
            else if (vector3.magnitude < minMag)
            {
                vector3 = vector3.normalized * minMag;
            }
            return vector3;
        }

        public static void Lerp(this Transform transform, Transform target, float progress)
        {
            transform.position = Vector3.Lerp(transform.position, target.position, progress);
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, progress);
            transform.localScale = Vector3.Lerp(transform.localScale, target.localScale, progress);
        }

        public static IEnumerator LookAtTarget(this Transform transform, Transform target, float lerpRate = -1)
        {
            while (true)
            {
                if (lerpRate == -1)
                    transform.rotation = Quaternion.LookRotation(target.transform.position - transform.position);
                else
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.transform.position - transform.position), Time.deltaTime * lerpRate);
                yield return null;
            }
        }

        public static JointSpring SetTargetPosition(this JointSpring oldSpring, float newTargetPosition)
        {
            JointSpring newSpring = oldSpring;
            newSpring.targetPosition = newTargetPosition;
            return newSpring;
        }

        public static Vector3 RemoveY(this Vector3 vector, float overrideValue = 0)
        {
            Vector3 newVector = vector;
            newVector.y = overrideValue;

            return newVector;
        }
        public static Vector3 RemoveZ(this Vector3 vector, float overrideValue = 0)
        {
            Vector3 newVector = vector;
            newVector.z = overrideValue;

            return newVector;
        }

        public static Vector3 RemoveXZ(this Vector3 vector)
        {
            Vector3 newVector = vector;
            newVector.x = 0f;
            newVector.z = 0f;

            return newVector;
        }

        public static Vector3 GetCenterOfMassPosition(this Rigidbody rb)
        {
            return rb.transform.TransformPoint(rb.centerOfMass);
        }

        public static Vector3 GetVelocityToHitTarget(this Rigidbody rb, Vector3 target, float time = 1)
        {
            return new Vector3(Mathf.Abs(rb.transform.position.x - target.x) * (1 / time) * (target.x > rb.transform.position.x ? 1 : -1),
                (Mathf.Abs(Physics.gravity.y) * (time / 2)) + ((target.y - rb.transform.position.y) * (1 / time)),
                Mathf.Abs(rb.transform.position.z - target.z) * (1 / time) * (target.z > rb.transform.position.z ? 1 : -1));
        }

        public static float GetMin(float first, float second)
        {
            return first <= second ? first : second;
        }

        private enum SurfaceMaterial
        {
            Wood,
            Metal,
            Grass,
            Concrete,
            Soft,
            Pateo,
        }

        public static string GetSurfaceType(this PhysicMaterial physicsMaterial)
        {
            if (physicsMaterial == null)
                return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];

            string name = physicsMaterial.name;

            if (name.Length < 2f)
                return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];

            string preFix = name.Substring(0, 2);

            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Wood])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Metal])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Metal];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Grass])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Grass];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Concrete])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Concrete];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Soft])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Soft];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Pateo])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Pateo];
            if (preFix == SurfacePrefixes[6])
                return SurfaceMaterialNames[6];
            if (preFix == SurfacePrefixes[7])
                return SurfaceMaterialNames[7];

            return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];
        }

        private static string[] SurfacePrefixes = new string[]
        {
            "W_",
            "M_",
            "G_",
            "C_",
            "S_",
            "P_",
            "N_",
            "T_",
        };

        public static string[] SurfaceMaterialNames = new string[]
        {
            "Wood",
            "Metal",
            "Grass",
            "Concrete",
            "Soft",
            "Pateo",
            "Snow",
            "Tiles",
        };

        enum CharacterSurfaceMaterial
        {
            Sofa,
            Carpet,
        }

        static string[] CharacterSurfaceMaterialNames = new string[]
        {
            "Sofa",
            "Carpet",
        };

        public static string GetCharacterSurfaceType(this PhysicMaterial physicsMaterial)
        {
            if (physicsMaterial == null)
                return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];

            string name = physicsMaterial.name;

            if (name.Length < 2f)
                return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];

            string preFix = name.Substring(0, 2);

            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Wood])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Metal])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Metal];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Grass])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Grass];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Concrete])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Concrete];
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Soft])
            {
                if (name.Length >= 4)
                {
                    string secondaryFix = name.Substring(2, 2);
                    if (secondaryFix == "F_")
                        return CharacterSurfaceMaterialNames[(int)CharacterSurfaceMaterial.Sofa];

                    if (secondaryFix == "C_")
                        return CharacterSurfaceMaterialNames[(int)CharacterSurfaceMaterial.Carpet];
                }

                return SurfaceMaterialNames[(int)SurfaceMaterial.Soft];
            }
            if (preFix == SurfacePrefixes[(int)SurfaceMaterial.Pateo])
                return SurfaceMaterialNames[(int)SurfaceMaterial.Pateo];
            if (preFix == SurfacePrefixes[6])
                return SurfaceMaterialNames[6];
            if (preFix == SurfacePrefixes[7])
                return SurfaceMaterialNames[7];

            return SurfaceMaterialNames[(int)SurfaceMaterial.Wood];
        }

        public static Vector3 GetRandomPointInBounds(this Bounds bounds)
        {
            return new Vector3(
                Random.Range(bounds.min.x, bounds.max.x),
                Random.Range(bounds.min.y, bounds.max.y),
                Random.Range(bounds.min.z, bounds.max.z)
            );
        }

        public static void Reset(this RectTransform rt)
        {
            rt.SetLeft(0);
            rt.SetRight(0);
            rt.SetTop(0);
            rt.SetBottom(0);
        }

        public static void SetLeft(this RectTransform rt, float left)
        {
            rt.offsetMin = new Vector2(left, rt.offsetMin.y);
        }

        public static void SetRight(this RectTransform rt, float right)
        {
            rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
        }

        public static void SetTop(this RectTransform rt, float top)
        {
            rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
        }

        public static void SetBottom(this RectTransform rt, float bottom)
        {
            rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
        }

        public static void SelectMeInEditor(this Transform transform)
        {
#if UNITY_EDITOR
            UnityEditor.Selection.activeGameObject = transform.gameObject;
#endif
        }

        public static T[] Expand<T>(this T[] toExpand)
        {
            T[] newArray = new T[toExpand.Length * 2];
            Debug.LogError("WARNING: Array has expanded. This may create a lot of garbage.");

            for (int i = 0; i < toExpand.Length; i++)
            {
                newArray[i] = toExpand[i];
            }

            return newArray;
        }
        public static Bounds GetCompoundColliderBounds(this Rigidbody rb)
        {
            Collider[] colliders = rb.GetComponentsInChildren<Collider>();
            Bounds b = new();

            for (int i = 0; i < colliders.Length; i++)
            {
                if (!colliders[i].isTrigger)
                    if (b == new Bounds())
                        b = colliders[i].bounds;
                    else
                        b.Encapsulate(colliders[i].bounds);
            }

            return b;
        }

        public static void IgnoreColliders(this Collider[] myColliders, Collider[] collidersToIgnore, bool ignore = true)
        {
            for (int i = 0; i < myColliders.Length; i++)
            {
                for (int j = 0; j < collidersToIgnore.Length; j++)
                {
                    Physics.IgnoreCollision(myColliders[i], collidersToIgnore[j], ignore);
                }
            }
        }

        public static void Lerp(this CapsuleCollider capCol, CapsuleCollider startCol, CapsuleCollider endCol, float time)
        {
            capCol.radius = Mathf.Lerp(startCol.radius, endCol.radius, time);
            capCol.center = Vector3.Lerp(startCol.center, endCol.center, time);
            capCol.height = Mathf.Lerp(startCol.height, endCol.height, time);
        }
        public static void Lerp(this BoxCollider boxCol, BoxCollider startCol, BoxCollider endCol, float time)
        {
            boxCol.center = Vector3.Lerp(startCol.center, endCol.center, time);
            boxCol.size = Vector3.Lerp(startCol.size, endCol.size, time);
        }
        public static void ExplosionForce(this Vector3 position, float radius, float force, LayerMask layersToEffect, bool breakThings = false, Character characterResponisble = null)
        {
            List<Rigidbody> rigidbodies = new();
            Collider[] collidersAffect = Physics.OverlapSphere(position, radius, layersToEffect);

            foreach (Collider collider in collidersAffect)
            {
                Rigidbody r = collider.attachedRigidbody;
                if (r && !rigidbodies.Contains(r))
                    rigidbodies.Add(r);
            }

            for (int i = 0; i < rigidbodies.Count; i++)
            {
                Vector3 newForce = force * (rigidbodies[i].position - position).normalized * Mathf.Clamp(1 / rigidbodies[i].mass, .1f, 1);
                rigidbodies[i].AddForce(newForce, ForceMode.VelocityChange);

                if (breakThings)
                {
                    if (characterResponisble && characterResponisble.phoView.IsMine)
                    {
                        Item item = rigidbodies[i].GetComponent<Item>();

                        if (item)
                        {
                            if (item is Character)
                            {
                                if (item != characterResponisble)
                                {
                                    Vector3 ragdollForce = force * (item.transform.position - position).normalized;
                                    (item as Character).SendRagdollForced(characterResponisble.phoView.Owner, 1, ragdollForce);
                                }
                            }
                            else
                            {
                                item.SendBreakItem(characterResponisble);
                            }
                        }

                    }
                }
            }
        }

        public static Gradient GradientLerp(Gradient a, Gradient b, float t)
        {
            return GradientLerp(a, b, t, false, false);
        }

        public static Gradient GradientLerpNoAlpha(Gradient a, Gradient b, float t)
        {
            return GradientLerp(a, b, t, true, false);
        }

        public static Gradient GradientLerpNoColor(Gradient a, Gradient b, float t)
        {
            return GradientLerp(a, b, t, false, true);
        }

        static Gradient GradientLerp(Gradient a, Gradient b, float t, bool noAlpha, bool noColor)
        {
            List<float> uniqueTimes = new();

            if (!noColor)
            {
                for (int i = 0; i < a.colorKeys.Length; i++)
                {
                    float time = a.colorKeys[i].time;
                    if (!uniqueTimes.Contains(time))
                        uniqueTimes.Add(time);
                }

                for (int i = 0; i < b.colorKeys.Length; i++)
                {
                    float time = b.colorKeys[i].time;
                    if (!uniqueTimes.Contains(time))
                        uniqueTimes.Add(time);
                }
            }

            if (!noAlpha)
            {
                for (int i = 0; i < a.alphaKeys.Length; i++)
                {
                    float time = a.alphaKeys[i].time;
                    if (!uniqueTimes.Contains(time))
                        uniqueTimes.Add(time);
                }

                for (int i = 0; i < b.alphaKeys.Length; i++)
                {
                    float time = b.alphaKeys[i].time;
                    if (!uniqueTimes.Contains(time))
                        uniqueTimes.Add(time);
                }
            }

            GradientColorKey[] colorKeys = new GradientColorKey[uniqueTimes.Count];
            GradientAlphaKey[] alphaKeys = new GradientAlphaKey[uniqueTimes.Count];

            for (int i = 0; i < uniqueTimes.Count; i++)
            {
                float time = uniqueTimes[i];

                Color evaluate = Color.Lerp(a.Evaluate(time), b.Evaluate(time), t);

                colorKeys[i] = new GradientColorKey(evaluate, time);
                alphaKeys[i] = new GradientAlphaKey(evaluate.a, time);
            }

            Gradient result = new Gradient();
            result.SetKeys(colorKeys, alphaKeys);
            return result;
        }
    }
}
