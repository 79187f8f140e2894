/*
 * Snapshots the position and size of each on-screen touch control rectangle into serialisable
 * pairs, kept in the order of the list given. Controls returns them in that same order, so entry i
 * belongs to the i-th element passed in.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch layout: the control list, flip, joystick lock and look sensitivity, all kept in the
/// save.
/// </summary>
[System.Serializable]
public class MobileControlsSave
{
    /// <summary>
    /// Returns a read-only view over the live list, so callers cannot add or remove entries.
    /// </summary>
    public IReadOnlyList<ControlsSave> Controls { get { return controls.AsReadOnly(); } }

    [SerializeField]
    private List<ControlsSave> controls;
    [SerializeField] private bool flipped = false;
    [SerializeField] private bool lockJoystick = false;
    [SerializeField] private float lookSensitivity;


    public MobileControlsSave()
    {
        controls = new List<ControlsSave>();
        // The default 0.5 equals 50 percent passed to the other constructor.
        lookSensitivity = 0.5f;
    }

    public MobileControlsSave(List<RectTransform> editableElements, bool flipped, bool lockJoystick, float lookSensitivity)
    {
        controls = new List<ControlsSave>();
        for (int i = 0; i < editableElements.Count; i++)
        {
            controls.Add(new ControlsSave(editableElements[i]));
        }
        this.flipped = flipped;
        this.lockJoystick = lockJoystick;
        // Example: 75 is stored as 0.75.
        this.lookSensitivity = lookSensitivity / 100; //percent to decimal

    }

    public bool Flipped { get { return flipped; } }

    public bool LockJoystick { get { return lockJoystick; } }
    public float LookSensitivity { get { return lookSensitivity; } }

    [System.Serializable]
    public class ControlsSave
    {
        public Vector2 AnchoredPosition { get { return anchoredPosition; } }
        public Vector2 SizeDelta { get { return sizeDelta; } }

        [SerializeField]
        private Vector2 anchoredPosition, sizeDelta;

        public ControlsSave(RectTransform rect)
        {
            // A null rect leaves both vectors at zero instead of throwing.
            if (rect == null)
                return;

            anchoredPosition = rect.anchoredPosition;
            sizeDelta = rect.sizeDelta;
        }
    }

}
