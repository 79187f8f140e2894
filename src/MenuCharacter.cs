/*
 * Shows one party member's customized baby and daddy models in a menu. Each enable or refresh
 * applies that member's saved customization to both model swappers and points their heads at a
 * shared target. It also varies their animation speed and can attach a prop to the daddy's right
 * hand.
 */
using UnityEngine;
using WELVEREN;

public class MenuCharacter : MonoBehaviour
{
    public Transform headTarget;
    public int playerID = 0;
    public ModelSwapper babyModelSwapper;
    public ModelSwapper daddyModelSwapper; 
    public GameObject controller; 
    public bool useRootMotion = false; 
    Animator anim; 
    CharacterType characterType = CharacterType.Baby;

    void Start()
    {

    }

    private void OnEnable()
    {
        RefreshMenuCharacter();
    }

    public void RefreshMenuCharacter()
    {
        if (PartyManager.instance == null)
        {
            return;
        }

        // playerID indexes PartyMembers, so with fewer members than playerID + 1 nothing is set
        // up.
        if (PartyManager.instance.PartyMembers.Count > playerID)
        {
            babyModelSwapper.gameObject.SetActive(true);
            babyModelSwapper.SetupFromSave(PartyManager.instance.PartyMembers[playerID].GameSaveData.CustomizationSave);
            babyModelSwapper.GetBabyMesh().anim.GetComponent<HeadControl>().overrideTarget = headTarget;
            // The speed is multiplied rather than set, so refreshes compound: factors of 1.1 then
            // 0.9 leave 0.99 of the starting speed.
            babyModelSwapper.GetBabyMesh().anim.speed *= Random.Range(0.8f, 1.2f);

            daddyModelSwapper.gameObject.SetActive(true);
            daddyModelSwapper.SetupFromSave(PartyManager.instance.PartyMembers[playerID].GameSaveData.CustomizationSave);
            daddyModelSwapper.GetBabyMesh().anim.GetComponent<HeadControl>().overrideTarget = headTarget;
            daddyModelSwapper.GetBabyMesh().anim.speed *= Random.Range(0.8f, 1.2f);

            daddyModelSwapper.GetBabyMesh().anim.applyRootMotion = useRootMotion;
            babyModelSwapper.GetBabyMesh().anim.applyRootMotion = useRootMotion;

            if (controller != null)
            {
                // A new copy is created on each refresh and parented to the right-hand bone. Its
                // local transform is reset before the fixed offset and rotation are applied.
                var temp = Instantiate(controller);
                temp.transform.parent = daddyModelSwapper.GetBabyMesh().anim.GetBoneTransform(HumanBodyBones.RightHand);
                temp.transform.LocalReset();
                temp.transform.localPosition = new Vector3(-0.1435f, 0.1002f, 0.0886f);
                temp.transform.localEulerAngles = new Vector3(-27.161f, 92.68101f, 111.757f);
            }
        }
    }
}
