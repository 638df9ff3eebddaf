using System;
using System.Windows.Forms;
using HalconDotNet;
using Sunny.UI;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// LD模板：显示当前工位、通道、区域的颜色空间图
    /// </summary>
    public class FLDModel : UIForm
    {
        /// <summary>
        /// 工位、通道、区域编号（从1开始）
        /// </summary>
        public int CurPos { get; set; } = 1;
        public int ChannelIndex { get; set; } = 1;
        public int RegionIndex { get; set; } = 1;

        private FormSuperRender _hWin;

        public FLDModel()
        {
            this.Size = new System.Drawing.Size(800, 600);
            this.StartPosition = FormStartPosition.CenterParent;
            _hWin = new FormSuperRender();
            _hWin.Dock = DockStyle.Fill;
            this.Controls.Add(_hWin);
        }

        public void SetHImage(HImage img)
        {
            _hWin.IsFirst = true;
            _hWin.SetHImage(img, false, false);
        }

        protected override void OnShown(EventArgs e)
        {
            this.Text = "LD模板-工位" + CurPos + "-通道" + ChannelIndex + "-区域" + RegionIndex;
            base.OnShown(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _hWin.DisposeObj();
            base.OnFormClosed(e);
        }
    }
}
