// Stand-in for SunnyUI (Sunny.UI): UIButton, UISymbolButton, UILabel, UICheckBox and
// UIRadioButton, written for this program on top of the WinForms controls. The colour and style
// properties are stored only.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIButton : Button
    {
        public Color FillColor { get; set; }
        public Color FillHoverColor { get; set; }
        public Color FillPressColor { get; set; }
        public Color FillSelectedColor { get; set; }
        public Color RectColor { get; set; }
        public Color RectHoverColor { get; set; }
        public Color RectPressColor { get; set; }
        public Color RectSelectedColor { get; set; }
        public Color ForeSelectedColor { get; set; }
        public bool ShowFocusLine { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
    }

    /// <summary>A button that in SunnyUI also shows an icon; here a plain UIButton.</summary>
    public class UISymbolButton : UIButton
    {
    }

    public class UILabel : Label
    {
        public UIStyle Style { get; set; }
    }

    /// <summary>
    /// SunnyUI draws its own check mark inside a left Padding; the WinForms glyph needs no room, so
    /// the designers' Padding is stored without being applied (it would only clip the caption).
    /// </summary>
    public class UICheckBox : CheckBox
    {
        public new Padding Padding { get; set; }
    }

    public class UIRadioButton : RadioButton
    {
    }
}
