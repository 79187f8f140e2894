/*
 * Interactable subclass that adds no members, keeping base behavior under its own type.
 */
using UnityEngine;
namespace WELVEREN.Items
{
    public class Fridge : Interactable
    {
    }
}
