// Stand-in for the HBAO ambient-occlusion image effect (HBAO_Integrated): an effect component that can be switched on and off; nothing is drawn.
using UnityEngine;

public class HBAO_Integrated : MonoBehaviour
{
}
