// Stand-in for the maker's colour-picker toolkit (Brivono.ToolKit.WPF.ColorPicker.FColorPicker),
// written for this program: the WinForms colour dialog, which returns DialogResult.OK when a
// colour is chosen.
using System.Windows.Forms;

namespace Brivono.ToolKit.WPF.ColorPicker
{
    public class FColorPicker : ColorDialog
    {
        public FColorPicker()
        {
            FullOpen = true;
        }
    }
}
