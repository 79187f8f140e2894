/*
 * Publishes a static flag that tracks, each frame, whether the assigned menu is open. The flag is
 * cleared when the component is disabled.
 */
using UnityEngine;
using WELVEREN;

public class Play_Menu : MonoBehaviour
{
    static bool validJoinLeaveTime;

    public static bool ValidJoinLeaveTime => validJoinLeaveTime;

    [SerializeField]
    WELVERENMenu menu;

    private void Update()
    {
        validJoinLeaveTime = menu.IsOpen;    
    }

    private void OnDisable()
    {
        validJoinLeaveTime = false;
    }

}
