/*
 * Enums that tag character colliders with a coarse region (head, body, arm, leg or main) and an
 * optional body-part subtype, which is None by default.
 */
using UnityEngine;

namespace WELVEREN
{
    public enum CharacterColliderType
    {
        Head,
        Body,
        Arm,
        Leg,
        Main
    }

    public enum CharacterColliderSubType
    {
        None,
        Pelvis,
        LeftThigh,
        LeftCalf,
        LeftFoot,
        RightThigh,
        RightCalf,
        RightFoot,
        Spine,
        LeftUpperArm,
        LeftForeArm,
        LeftHand,
        Head,
        RightUpperArm,
        RightForearm,
        RightHand
    }
}
