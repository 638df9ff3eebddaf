// Stand-in for SunnyUI (Sunny.UI): UIToolTip, written for this program. It uses the standard
// WinForms tooltip and shows the title on the first line, the text below it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIToolTip : ToolTip
    {
        /// <summary>Tips show even while the window is not the active one (e.g. without a window manager).</summary>
        public UIToolTip(IContainer container) : base(container)
        {
            ShowAlways = true;
        }

        /// <summary>Stored only: the standard drawing is kept so the tip is always painted.</summary>
        public new bool OwnerDraw { get; set; }

        /// <summary>Shows title and text; the symbol, its size and colour belong to SunnyUI's icon font and are not drawn.</summary>
        public void SetToolTip(Control control, string text, string title, int symbol, int symbolSize, Color color)
        {
            SetToolTip(control, string.IsNullOrEmpty(title) ? text : title + Environment.NewLine + text);
        }
    }
}
