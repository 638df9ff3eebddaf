// Stand-in for SunnyUI (Sunny.UI): the input controls UITextBox, UIComboBox, UIListBox,
// UITreeView, UIIntegerUpDown and UIDoubleUpDown, written for this program on top of the WinForms
// controls.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>A TextBox whose DoubleValue and IntValue parse and format Text; invalid text reads as 0.</summary>
    public class UITextBox : TextBox
    {
        private static bool TryParse(string s, out double d)
        {
            s = (s ?? "").Trim();
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
        }

        public double DoubleValue
        {
            get { double d; return TryParse(Text, out d) && !double.IsNaN(d) && !double.IsInfinity(d) ? d : 0; }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }

        public int IntValue
        {
            get
            {
                int i;
                if (int.TryParse((Text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                double d;
                return TryParse(Text, out d) && d >= int.MinValue && d <= int.MaxValue ? (int)Math.Round(d) : 0;
            }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }
    }

    public class UIComboBox : ComboBox
    {
        public new UIDropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? UIDropDownStyle.DropDownList : UIDropDownStyle.DropDown; }
            set { base.DropDownStyle = value == UIDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public string Watermark { get; set; }
        public Color FillColor { get; set; }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }

    public class UIListBox : ListBox
    {
        public Color ItemSelectForeColor { get; set; }
    }

    public class UITreeView : TreeView
    {
        public Color FillColor { get; set; }
        public ContentAlignment TextAlignment { get; set; }

        /// <summary>
        /// WinForms on Windows raises no AfterSelect while Nodes.Clear() empties the tree; Mono
        /// selects a neighbour of the removed selected node there and raises it, before the caller
        /// has refilled the data its nodes stand for. The stand-in keeps the Windows behaviour.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (new StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType == typeof(TreeNodeCollection) && f.GetMethod().Name == "Clear"))
                return;
            base.OnAfterSelect(e);
        }
    }

    /// <summary>
    /// An integer up-down (arrows, keyboard and mouse wheel come from NumericUpDown). ValueChanged
    /// is raised only when the value really changes; assigned values are clamped to the range.
    /// </summary>
    public class UIIntegerUpDown : NumericUpDown
    {
        public new delegate void OnValueChanged(object sender, int value);

        public new event OnValueChanged ValueChanged;

        public UIIntegerUpDown()
        {
            base.Maximum = int.MaxValue;
            base.Minimum = int.MinValue;
            TextAlign = HorizontalAlignment.Center;
            // NumericUpDown raises its own ValueChanged only when the value differs.
            base.ValueChanged += (s, e) => ValueChanged?.Invoke(this, Value);
        }

        public new int Value
        {
            get { return (int)Math.Round(base.Value); }
            set { base.Value = Math.Max(base.Minimum, Math.Min(base.Maximum, value)); UpdateEditText(); }
        }

        public new int Minimum { get { return (int)base.Minimum; } set { base.Minimum = value; } }

        public new int Maximum { get { return (int)base.Maximum; } set { base.Maximum = value; } }

    }

    /// <summary>A double up-down with Decimal places; ValueChanged is raised only on a real change.</summary>
    public class UIDoubleUpDown : NumericUpDown
    {
        public new delegate void OnValueChanged(object sender, double value);

        public new event OnValueChanged ValueChanged;

        public UIDoubleUpDown()
        {
            base.Maximum = 1000000000m;
            base.Minimum = -1000000000m;
            Decimal = 1;
            TextAlign = HorizontalAlignment.Center;
            // NumericUpDown raises its own ValueChanged only when the value differs.
            base.ValueChanged += (s, e) => ValueChanged?.Invoke(this, Value);
        }

        private static decimal ToDecimal(double d)
        {
            if (double.IsNaN(d)) return 0m;
            return (decimal)Math.Max(-7.9e27, Math.Min(7.9e27, d));
        }

        public new double Value
        {
            get { return (double)base.Value; }
            set
            {
                decimal v = Math.Round(ToDecimal(value), DecimalPlaces);
                base.Value = Math.Max(base.Minimum, Math.Min(base.Maximum, v));
                UpdateEditText();
            }
        }

        public new double Minimum { get { return (double)base.Minimum; } set { base.Minimum = ToDecimal(value); } }

        public new double Maximum { get { return (double)base.Maximum; } set { base.Maximum = ToDecimal(value); } }

        /// <summary>Number of decimal places shown; the arrow step is 0.1 with decimals, 1 without.</summary>
        public int Decimal
        {
            get { return DecimalPlaces; }
            set { DecimalPlaces = Math.Max(0, Math.Min(10, value)); Increment = DecimalPlaces > 0 ? 0.1m : 1m; }
        }

        public ContentAlignment TextAlignment
        {
            get { return TextAlign == HorizontalAlignment.Left ? ContentAlignment.MiddleLeft : TextAlign == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter; }
            set { TextAlign = Align.Horizontal(value); }
        }

    }
}
