/*
 * A scene singleton that replaces any text containing a banned term with CENSORED.
 */
using UnityEngine;

public class ForbiddenTermsChecker : MonoBehaviour
{
    public static ForbiddenTermsChecker instance;
    public BannedWordsList bannedWords;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Only the input is lowercased, so matching ignores case only for lowercase list entries. The
    /// first match returns true.
    /// </summary>
    public bool CensorWord(string toCensor, out string toOut)
    {
        for (int i = 0; i < bannedWords.BannedWords.Length; i++)
        {
            if (toCensor.ToLower().Contains(bannedWords.BannedWords[i]))
            {
                toOut = "CENSORED";
                return true;
            }
        }

        toOut = toCensor;

        return false;
    }
}
