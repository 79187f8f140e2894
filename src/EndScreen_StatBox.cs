/*
 * Holds the text field into which a stat box's value is written.
 */
using TMPro;
using UnityEngine;

public class EndScreen_StatBox : MonoBehaviour
{
    public TextMeshProUGUI StatValueText;
}
