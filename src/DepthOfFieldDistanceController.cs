/*
 * Takes the profile from the PostProcessingBehaviour on this object at start, replacing any
 * profile set in the inspector, and copies its depth-of-field settings; each frame it then
 * switches depth of field off on that profile, and with no profile it disables itself.
 */
using UnityEngine; 
using UnityEngine.PostProcessing;

public class DepthOfFieldDistanceController : MonoBehaviour
{
    public PostProcessingProfile ppfxProfile;
    public LayerMask depthOfFieldDistanceEffecting;
    public float adjustmentSpeed = 1f;
    public DepthOfFieldModel.Settings dofModelSettings;

    private Ray ray;
    private RaycastHit hitInfo;
    private Transform myTransform;
    
    void Start()
    {
        myTransform = transform;
        ppfxProfile = GetComponent<PostProcessingBehaviour>().profile;
        if (ppfxProfile != null) 
            dofModelSettings = ppfxProfile.depthOfField.settings;
    }
    
    void Update()
    {
        if (ppfxProfile == null)
        {
            enabled = false;
            return;
        }
        
        if (ppfxProfile.depthOfField.enabled)
        {
            ppfxProfile.depthOfField.enabled = false;
        }
    }
}
