// Stand-in for SunnyUI (Sunny.UI): the container controls UIPanel, UIGroupBox and UITabControl,
// written for this program on top of the WinForms controls.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>A Panel that also paints its Text at TextAlignment (most callers leave Text empty).</summary>
    public class UIPanel : Panel
    {
        private ContentAlignment textAlignment = ContentAlignment.MiddleCenter;

        public ContentAlignment TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; Invalidate(); }
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(Text)) return;
            using (var brush = new SolidBrush(ForeColor))
            using (var format = Align.Format(textAlignment))
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
        }
    }

    public class UIGroupBox : GroupBox
    {
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// A TabControl. The designers ask for owner drawing; the stand-in keeps the standard drawing so
    /// the captions always show, and only stores the requested DrawMode.
    /// </summary>
    public class UITabControl : TabControl
    {
        public new TabDrawMode DrawMode { get; set; }
        public string MainPage { get; set; } = "";
        public UIMenuStyle MenuStyle { get; set; }
        public Color TabUnSelectedForeColor { get; set; }
    }
}
