/*
 * Detail dialog for one part. RefreshData writes the part's class and position into the top label
 * and lists one line per flaw, or "无瑕疵" when there are none. Class names come from the profile
 * being set up, not from the profile the part was inspected with.
 */
using System.Drawing;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Sunny.UI;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 单颗晶粒详情：类别、位置与各瑕疵
    /// </summary>
    public class FSingleImage : UIForm
    {
        private readonly UILabel lbClass = new UILabel { Dock = DockStyle.Top, Height = 56, Padding = new Padding(8, 6, 8, 0) };
        private readonly UIListBox lstFlaws = new UIListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public FSingleImage()
        {
            Text = "晶粒详情";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 320);
            Font = new Font("微软雅黑", 10.5F);
            // The list is added first so the later top-docked label is laid out first and the list
            // fills the space below it.
            Controls.Add(lstFlaws);
            Controls.Add(lbClass);
        }

        /// <summary>
        /// Shows the class (of the edited profile) and position of the part and one line per flaw.
        /// </summary>
        public void RefreshData(SmallInfo small)
        {
            var product = AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            // Position uses one decimal; row 12.34 and column 5 show as "行 12.3，列 5.0".
            lbClass.Text = "类别：" + ClassName(product, small.defectID) + "\r\n位置：行 " + small.Row.ToString("0.0") + "，列 " + small.Column.ToString("0.0");
            lstFlaws.Items.Clear();
            foreach (var flaw in small.Flaws)
            {
                lstFlaws.Items.Add("通道" + flaw.imgChannel + "，区域" + flaw.regionID + "，缺陷" + flaw.defectIndex + "，" + ClassName(product, flaw.defectID) + "，" + flaw.desc);
            }
            if (small.Flaws.Count == 0)
            {
                lstFlaws.Items.Add("无瑕疵");
            }
        }

        private static string ClassName(ProductInfo product, int id)
        {
            // Gives "未知" when there is no profile or no class with that id.
            var defect = product?.GetDefectByID(id);
            return defect == null ? "未知" : defect.DefectName;
        }
    }
}
