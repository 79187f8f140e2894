// Stand-in for the MS underwater camera effect (MSUnderWaterEffect): a camera component; nothing is drawn.
using UnityEngine;

public class MSUnderWaterEffect : MonoBehaviour
{
}
