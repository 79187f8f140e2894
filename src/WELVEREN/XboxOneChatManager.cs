/*
 * Declares a MonoBehaviour that has no fields or methods.
 */
using UnityEngine;
using Multiplayer;

namespace WELVEREN
{
    public class XboxOneChatManager: MonoBehaviour
    {
   }
}
