// Stand-in for the inspector help-box attribute (HelpAttribute): keeps its text and type; no inspector is drawn.
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class HelpAttribute : Attribute
{
    public enum HelpMessageType
    {
        Info = 1
    }

    public readonly string text;
    public readonly HelpMessageType type;

    public HelpAttribute(string text, HelpMessageType type = HelpMessageType.Info)
    {
        this.text = text;
        this.type = type;
    }
}
