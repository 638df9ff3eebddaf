/*
 * Step-1 template panel built on FormSuperRender; unlike the step-2 panel, it loads the template
 * itself when it first loads.
 */
namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 步骤1 模板：在FormSuperRender中显示建档料型工位1的模板图像
    /// </summary>
    public class PanelModelSet : PanelTemplateImage
    {
        public PanelModelSet() : base(new FormSuperRender())
        {
        }

        /// <summary>
        /// 步骤1是主窗口打开时的当前步骤（步骤条未切换，不会调用InitProduct），首次显示时加载
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            InitProduct();
        }
    }
}
