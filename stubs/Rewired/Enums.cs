// Stand-in for Rewired's enums (Rewired_Core).
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public enum ControllerElementType
    {
        Axis,
        Button
    }

    public enum Pole
    {
        Positive,
        Negative
    }

    public enum AxisRange
    {
        Full,
        Positive,
        Negative
    }

    [System.Flags]
    public enum ModifierKeyFlags
    {
        None = 0,
        Control = 1,
        Alt = 2,
        Shift = 4,
        Command = 8
    }
}
