/*
 * Hides the toActivate object when this object's Button is clicked and again whenever this
 * component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ActivateOnEnable : MonoBehaviour
{
    public GameObject toActivate;

    public void Awake()
    {
        // Needs a Button on the same object, and registers Deactivate on its click event.
        Button button = GetComponent<Button>();
        button.onClick.AddListener(Deactivate);
    }

    //Without Controller
    public void Activate()
    {
    }

    public void Deactivate()
    {
        toActivate.SetActive(false);
    }

    //With Controller
    private void OnEnable()
    {
        Activate();
    }

    private void OnDisable()
    {
        Deactivate();
    }
}
