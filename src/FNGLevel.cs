/*
 * Dialog base for editing one integer per defect class of the profile being set up. InitData
 * copies the classes into a three-column grid. The OK button's Save writes the third column back
 * through SetLevel and saves the whole configuration. Subclasses decide which DefectInfo property
 * is the level; FNGLevel edits Level. InitData must return true before the dialog is shown,
 * because Save reads the list that InitData stores.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Sunny.UI;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 缺陷类别的一个整数等级的编辑框：表格列出建档料型的各类别，确定后写回并保存配置
    /// </summary>
    public abstract class FDefectLevelBase : UIForm
    {
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };
        /// <summary>
        /// The profile's own list, not a copy, so Save changes the live DefectInfo objects whether
        /// or not SaveCfg then succeeds.
        /// </summary>
        private List<DefectInfo> defects;

        protected FDefectLevelBase(string title, string levelName)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 400);
            Font = new Font("微软雅黑", 10.5F);
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "ID", ReadOnly = true, ValueType = typeof(int) });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "缺陷类别", ReadOnly = true });
            // With ValueType int the grid parses the typed text, and text that does not parse
            // raises DataError.
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = levelName, ValueType = typeof(int) });
            // Handling DataError shows this tip in place of the grid's default error dialog.
            grid.DataError += (s, e) => AppUtil.ShowErrorTip("请输入整数！");
            var bnOK = new UIButton { Text = "确定", Size = new Size(90, 32) };
            var bnCancel = new UIButton { Text = "取消", Size = new Size(90, 32), DialogResult = DialogResult.Cancel };
            bnOK.Click += (s, e) => Save();
            // RightToLeft flow puts the first control added, Cancel, at the far right, with OK to
            // its left.
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            bar.Controls.Add(bnCancel);
            bar.Controls.Add(bnOK);
            // Docked controls added later are laid out first, so the bar takes the bottom strip
            // and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(bar);
            CancelButton = bnCancel;
        }

        protected abstract int GetLevel(DefectInfo defect);

        protected abstract void SetLevel(DefectInfo defect, int level);

        /// <summary>
        /// Fills the table with the edited profile's defect classes; false with an error tip when
        /// there is no profile or no class.
        /// </summary>
        public bool InitData()
        {
            var product = AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            if (product == null || product.Defects.Count == 0)
            {
                AppUtil.ShowErrorTip(product == null ? "建档料型不存在！" : "料型没有缺陷类别！");
                return false;
            }
            defects = product.Defects;
            grid.Rows.Clear();
            foreach (var d in defects)
            {
                // Rows follow the order of defects, and Save pairs row i with defects[i].
                grid.Rows.Add(d.id, d.DefectName, GetLevel(d));
            }
            return true;
        }

        private void Save()
        {
            // Commits the cell still being edited; without this, the last typed value would be
            // missed.
            grid.EndEdit();
            for (int i = 0; i < defects.Count; i++)
            {
                object v = grid.Rows[i].Cells[2].Value;
                // A cell that holds no int, such as an emptied cell with null, keeps the class's
                // current level.
                SetLevel(defects[i], v is int level ? level : GetLevel(defects[i]));
            }
            // DialogResult is set only when the save succeeds, so on failure the dialog stays
            // open.
            if (AppCfg.Instance.SaveCfg())
            {
                DialogResult = DialogResult.OK;
            }
        }
    }

    /// <summary>
    /// NG优先级（Level，数值越小越优先）
    /// </summary>
    public class FNGLevel : FDefectLevelBase
    {
        public FNGLevel() : base("NG优先级设置", "NG优先级") { }

        protected override int GetLevel(DefectInfo defect) => defect.Level;

        protected override void SetLevel(DefectInfo defect, int level) => defect.Level = level;
    }
}
