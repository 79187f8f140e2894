/*
 * Sets the camera's HDR and MSAA flags from inspector values, switches HBAO_Integrated from the
 * first party member's saved ambient occlusion setting, and turns on post-processing when asked.
 * Start runs it once, and it can be called again later.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using WELVEREN;
public class CameraFXEnabler : MonoBehaviour
{
    private Camera myCam;
    public bool useHDR;
    public bool useMSAA;

    public bool usePPFX;
    public bool useAnsel;

    private HBAO_Integrated hbao;

    private void Start()
    {
        ActivatePPFX();
    }

    public void ActivatePPFX()
    {
        myCam = this.GetComponent<Camera>();

        myCam.allowHDR = useHDR;
        myCam.allowMSAA = useMSAA;

        hbao = this.GetComponent<HBAO_Integrated>();
        if (hbao)
        {
            hbao.enabled = PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.ambientOcclusion;
        }

        // When usePPFX is false, the PostProcessingBehaviour keeps whatever enabled state it
        // already had.
        if (usePPFX)
        {
            myCam.GetComponent<PostProcessingBehaviour>().enabled = usePPFX;
        }
    }

    public void ActivateXbox()
    {
    }

    public void ActivateMobile()
    {
    }
}
