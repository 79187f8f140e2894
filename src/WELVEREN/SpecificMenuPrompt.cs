using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Little class that removes the specified type of menu instead of all of them
    /// </summary>
    public class SpecificMenuPrompt : MenuPrompt
    {
    }
}
