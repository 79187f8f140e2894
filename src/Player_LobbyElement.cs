/*
 * Moves a lobby player element toward an assigned RectTransform each frame and stores a color for
 * its role. SetTarget sets the destination and picks the baby or daddy color, and Update eases the
 * element's position with a lerp.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class Player_LobbyElement : MonoBehaviour
{
    [SerializeField]
    [Header("Setup")]
    Color babyColor;
    [SerializeField]
    Color daddyColor;
    [SerializeField]
    Image background;

    Color startColor;
    Color targetColor;
    float colorTimer;

    RectTransform targetTransform;
    RectTransform myRectTransform;

    float animateSpeed = 15.0f;
    float animateColorSpeed = 0.33f;

    void Start()
    {
        myRectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        Update_AnimateToTarget();
    }

    void Update_Target()
    {
    }

    void Update_AnimateToTarget()
    {
        if (targetTransform == null)
        {
            return;
        }

        // Each frame the lerp covers 15 × deltaTime of the remaining gap. At 60 fps that is 25%
        // per frame, so the element slows as it nears the target.
        myRectTransform.position = Vector3.Lerp(myRectTransform.position, targetTransform.position, animateSpeed * Time.deltaTime);
    }

    void Update_Color()
    {
        if (colorTimer > 1.0f)
        {
            return;
        }

        background.color = Color.Lerp(startColor, targetColor, animateColorSpeed * Time.deltaTime);
    }

    public void SetTarget(RectTransform target, CharacterType characterType)
    {
        // Until a target is assigned, Update_AnimateToTarget returns early and the element stays
        // where it is.
        targetTransform = target;
        colorTimer = 0.0f;
        // The current background color becomes the start of the blend.
        startColor = background.color;
        targetColor = characterType == CharacterType.Baby ? babyColor : daddyColor;
    }
}
