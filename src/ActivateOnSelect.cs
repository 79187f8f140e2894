/*
 * Hides the toActivate object when this Button is clicked, when the EventSystem deselects it, or
 * when the component is disabled. Selection calls Activate instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ActivateOnSelect : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public GameObject toActivate;

    public void Awake()
    {
        Button button = GetComponent<Button>();
        // Needs a Button on the same object, and a click hides the target the same way deselection
        // does.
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
    public void OnSelect(BaseEventData eventData)
    {
        Activate();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Deactivate();
    }

    private void OnDisable()
    {
        Deactivate();
    }
}
