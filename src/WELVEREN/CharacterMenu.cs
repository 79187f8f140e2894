/*
 * Declares a class deriving from CharacterSubClass that adds no members.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN {
    public class CharacterMenu : CharacterSubClass {
    }
}
