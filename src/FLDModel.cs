/*
 * Template viewer dialog filled with one FormSuperRender. The viewer shows the image passed to
 * SetHImage and frees the render window's objects when the form closes. Subclasses supply the
 * caption prefix and station number. The caption is built when the form is first shown, so
 * ChannelIndex, RegionIndex and the station property must be set before calling Show.
 */
using System;
using System.Windows.Forms;
using HalconDotNet;
using Sunny.UI;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 模板窗口：在FormSuperRender中显示给定图像，标题写明工位、通道、区域（均从1开始）
    /// </summary>
    public abstract class FModelView : UIForm
    {
        public int ChannelIndex { get; set; } = 1;
        public int RegionIndex { get; set; } = 1;

        private FormSuperRender _hWin;

        protected FModelView()
        {
            this.Size = new System.Drawing.Size(800, 600);
            this.StartPosition = FormStartPosition.CenterParent;
            _hWin = new FormSuperRender();
            _hWin.Dock = DockStyle.Fill;
            this.Controls.Add(_hWin);
        }

        /// <summary>
        /// 标题前缀与工位编号
        /// </summary>
        protected abstract string Title { get; }
        protected abstract int Pos { get; }

        public void SetHImage(HImage img)
        {
            _hWin.IsFirst = true;
            _hWin.SetHImage(img, false, false);
        }

        protected override void OnShown(EventArgs e)
        {
            // For example, Title "LD模板", CurPos 2, channel 1 and region 3 give the caption
            // "LD模板-工位2-通道1-区域3".
            this.Text = Title + "-工位" + Pos + "-通道" + ChannelIndex + "-区域" + RegionIndex;
            base.OnShown(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Releases the render window's Halcon objects before the form finishes closing.
            _hWin.DisposeObj();
            base.OnFormClosed(e);
        }
    }

    /// <summary>
    /// LD模板：显示当前工位、通道、区域的颜色空间图
    /// </summary>
    public class FLDModel : FModelView
    {
        public int CurPos { get; set; } = 1;
        protected override string Title => "LD模板";
        protected override int Pos => CurPos;
    }
}
