/*
 * Developer aid that logs a hardware summary at startup. While Left Control is held, the 0 key
 * spawns or removes an attenuation test object. Removing it saves its current position, so the
 * next spawn appears there rather than at the start point two units up.
 */
using UnityEngine;

public class DevManager : MonoBehaviour
{
    Vector3 attenuationPosition = Vector3.zero + Vector3.up * 2.0f;

    [SerializeField] GameObject attenuationTester = null;
    GameObject activeAttenuationTester = null;

    void Start()
    {
        DebugDeviceInfo();
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                if (activeAttenuationTester == null)
                {
                    activeAttenuationTester = GameObject.Instantiate(attenuationTester, attenuationPosition, Quaternion.identity);
                }
                else
                {
                    attenuationPosition = activeAttenuationTester.transform.position;
                    Destroy(activeAttenuationTester);
                    activeAttenuationTester = null;
                }
            }
        }
    }

    void DebugDeviceInfo()
    {
        string deviceInfo = "";
        deviceInfo += "\nOS: " + SystemInfo.operatingSystem + " (" + Application.platform + ")";
        deviceInfo += "\nCPU: " + SystemInfo.processorType + " (" + SystemInfo.processorCount + " cores)";
        deviceInfo += "\nGPU: " + SystemInfo.graphicsDeviceName + " VRAM: " + SystemInfo.graphicsMemorySize;
        deviceInfo += "\nGPU API: " + SystemInfo.graphicsDeviceVersion + " (" + SystemInfo.graphicsDeviceType + ")";
        // systemMemorySize is in megabytes and divided by 1000 with integer division, so 16384 MB
        // logs as ~16 GB.
        deviceInfo += "\nRAM SIZE: ~" + (SystemInfo.systemMemorySize / 1000) + " GB";

        Debug.Log("Detailed Device Info: " + deviceInfo);
    }
}
