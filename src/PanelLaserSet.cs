/*
 * Base step panel that fills itself with the render control it is given and loads a template image
 * of the profile being set up. InitProduct returns false with an error tip, and leaves the window
 * cleared, when the profile or the file is missing. The path is relative, so it is resolved
 * against the process's current directory.
 */
using System.IO;
using System.Windows.Forms;
using Brivono.Algorithm.Chip;
using Brivono.Algorithm.Comm;
using HalconDotNet;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 显示建档料型工位1模板图像的步骤面板（步骤1、2共用），图像控件由子类给出
    /// </summary>
    public abstract class PanelTemplateImage : UserControl
    {
        private readonly FormMarkRender _HWin;

        protected PanelTemplateImage(FormMarkRender render)
        {
            this.Dock = DockStyle.Fill;
            _HWin = render;
            _HWin.Dock = DockStyle.Fill;
            _HWin.Margin = new Padding(1);
            this.Controls.Add(_HWin);
        }

        /// <summary>
        /// 加载建档料型工位1通道a的模板图像 small_a.bmp
        /// </summary>
        public bool InitProduct()
        {
            var product = AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            // For profile id 12 this gives "12/Pos1/small_a.bmp".
            string file = product == null ? "" : product.id + "/Pos1/small_a.bmp";
            // The previous image is released first, so a failed load does not leave the old
            // picture in place.
            _HWin.DisposeObj();
            if (product == null || !File.Exists(file))
            {
                _HWin.HWin.HalconWindow.ClearWindow();
                AppUtil.ShowErrorTip("模板图片不存在：" + file);
                return false;
            }
            _HWin.IsFirst = true;
            // Setting IsFirst before SetHImage follows the same order that FModelView uses.
            _HWin.SetHImage(new HImage(file), false, false);
            return true;
        }
    }

    /// <summary>
    /// 步骤2 Mark：在FormMarkRender中显示建档料型工位1的模板图像
    /// </summary>
    public class PanelLaserSet : PanelTemplateImage
    {
        public PanelLaserSet() : base(new FormMarkRender())
        {
        }
    }
}
