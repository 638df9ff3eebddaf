// Stand-in for SunnyUI (Sunny.UI): the style enums, the UIColor palette and the UIForm window,
// written for this program. Only what its callers use; style values are stored, not applied.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle { Custom, Green, Orange }

    public enum UIMenuStyle { Custom }

    public enum UIDropDownStyle { DropDown, DropDownList }

    public static class UIColor
    {
        public static readonly Color Blue = Color.FromArgb(80, 160, 255);
    }

    /// <summary>A plain window; the designers dock their content, so no custom title bar is needed.</summary>
    public class UIForm : Form
    {
    }

    internal static class Align
    {
        /// <summary>Horizontal part of a ContentAlignment, for controls that only align horizontally.</summary>
        public static HorizontalAlignment Horizontal(ContentAlignment a)
        {
            switch (a)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
                    return HorizontalAlignment.Left;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Center;
            }
        }

        public static StringFormat Format(ContentAlignment a)
        {
            var f = new StringFormat();
            HorizontalAlignment h = Horizontal(a);
            f.Alignment = h == HorizontalAlignment.Left ? StringAlignment.Near : h == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Center;
            int v = (int)a;
            f.LineAlignment = v <= 4 ? StringAlignment.Near : v >= 256 ? StringAlignment.Far : StringAlignment.Center;
            return f;
        }
    }
}
