/*
 * Owner-drawn ListView that paints every column header in one fixed style, and every cell with its
 * item's or sub-item's own back colour, fore colour and font. A selected row only gets a fixed
 * back colour; its text keeps the colours stored on the item. These overrides run only when the
 * caller sets OwnerDraw to true.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Brivono.Algorithm.Comm
{
    /// <summary>
    /// 自绘列表：表头与每个子项按各自的前景色、背景色和字体绘制
    /// </summary>
    public class ListViewEX : ListView
    {
        public ListViewEX()
        {
            // Double buffering keeps cells from flickering while each one is filled and then drawn
            // over with text.
            DoubleBuffered = true;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            using (var back = new SolidBrush(Color.FromArgb(80, 160, 255)))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            // Width - 1 and Height - 1 keep the right and bottom edges of the white border inside
            // the header bounds.
            e.Graphics.DrawRectangle(Pens.White, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
            TextRenderer.DrawText(e.Graphics, e.Header.Text, Font, e.Bounds, Color.White,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // Sub-item 0 is the item itself; the others carry their own colours and font.
            var sub = e.SubItem;
            Color back = e.ColumnIndex == 0 ? e.Item.BackColor : sub.BackColor;
            Color fore = e.ColumnIndex == 0 ? e.Item.ForeColor : sub.ForeColor;
            // A null font falls back to the control's own Font.
            Font font = (e.ColumnIndex == 0 ? e.Item.Font : sub.Font) ?? Font;
            if (e.Item.Selected)
            {
                back = Color.FromArgb(155, 200, 255);
            }
            using (var brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, sub.Text, font, e.Bounds, fore,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
