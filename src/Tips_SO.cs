/*
 * Stores tips grouped as daddy, baby and general, plus fun facts; GetTip returns a fixed string.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tips", menuName = "Scriptables/Tips")]
public class Tips_SO : ScriptableObject
{
    public string[] daddyTips;
    public string[] babyTips;
    public string[] generalTips;

    public string[] funFacts;

    public string GetTip()
    {
        return "this will show a tip but it is not set up yet";
    }
}
