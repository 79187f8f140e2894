/*
 * Serves platform icon sprites through static properties that load each sprite from Resources
 * under Platforms/Icons/ on first access. Each sprite is then cached in a static field shared by
 * all instances.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformIcons : MonoBehaviour
{
    private static Sprite xbox;
    private static Sprite steam;
    private static Sprite mobile;

    public static Sprite Xbox
    {
        get
        {
            // A failed load leaves the field null, so the next access tries Resources.Load again.
            if (xbox == null)
            {
                xbox = Resources.Load<Sprite>(resourcesPath + "Xbox");
            }

            return xbox;
        }
    }
    public static Sprite Steam
    {
        get
        {
            if (steam == null)
            {
                steam = Resources.Load<Sprite>(resourcesPath + "Steam");
            }

            return steam;
        }
    }
    public static Sprite Mobile
    {
        get
        {
            if (mobile == null)
            {
                mobile = Resources.Load<Sprite>(resourcesPath + "Mobile");
            }

            return mobile;
        }
    }

    const string resourcesPath = "Platforms/Icons/";
}
