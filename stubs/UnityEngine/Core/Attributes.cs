// Stand-in for Unity's script and inspector attributes (UnityEngine.CoreModule): they keep their arguments and change nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// These attributes only store their constructor arguments and change nothing here. Unlike in
    /// Unity, serialization, inspector layout, menus and the automatic adding of a RequireComponent
    /// type have no effect.
    /// </summary>
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class MultilineAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) => this.header = header;
    }

    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
    }

    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public sealed class TextAreaAttribute : Attribute
    {
        public readonly int minLines = 3, maxLines = 3;

        public TextAreaAttribute()
        {
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }

    public sealed class ColorUsageAttribute : Attribute
    {
        public readonly bool showAlpha, hdr;

        public ColorUsageAttribute(bool showAlpha, bool hdr)
        {
            this.showAlpha = showAlpha;
            this.hdr = hdr;
        }
    }

    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName) => menuItem = itemName;
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public sealed class HelpURLAttribute : Attribute
    {
        public readonly string URL;

        public HelpURLAttribute(string url) => URL = url;
    }

    public sealed class AddComponentMenu : Attribute
    {
        public readonly string componentMenu;

        public AddComponentMenu(string menuName) => componentMenu = menuName;
    }

    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// This stub has no constructor taking the old field name, unlike Unity's
    /// FormerlySerializedAsAttribute, so it can only be used bare.
    /// </summary>
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
