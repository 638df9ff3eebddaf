using System.IO;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using HalconDotNet;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 步骤1 模板：显示建档料型工位1的模板图像
    /// </summary>
    public class PanelModelSet : UserControl
    {
        private FormSuperRender _HWin = null;

        public PanelModelSet()
        {
            this.Dock = DockStyle.Fill;
            _HWin = new FormSuperRender();
            _HWin.Dock = DockStyle.Fill;
            _HWin.Margin = new Padding(1);
            this.Controls.Add(_HWin);
        }

        /// <summary>
        /// 步骤1是主窗口打开时的当前步骤（步骤条未切换，不会调用InitProduct），首次显示时加载
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            InitProduct();
        }

        /// <summary>
        /// 加载建档料型工位1通道a的模板图像 small_a.bmp
        /// </summary>
        public bool InitProduct()
        {
            var product = AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            string file = product == null ? "" : product.id + "/Pos1/small_a.bmp";
            _HWin.DisposeObj();
            if (product == null || !File.Exists(file))
            {
                _HWin.SetHImage();
                AppUtil.ShowErrorTip("模板图片不存在：" + file);
                return false;
            }
            _HWin.IsFirst = true;
            _HWin.SetHImage(new HImage(file), false, false);
            return true;
        }
    }
}
