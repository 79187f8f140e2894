/*
 * Declares an empty serializable type with no members of its own.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    [Serializable]
    public class GameResults
    {

    }
}
