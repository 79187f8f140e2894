/*
 * Serializable class with an empty body and no members.
 */
using Michsky.UI.Zone;
using System;
using UnityEngine;

namespace WELVEREN
{
    [Serializable]
    public class Selector
    {
    }
}
