/*
 * Runs a five-step setup wizard for the product being set up. A breadcrumb picks which of four
 * step panels fills cell (1,1) of the outer table. A list on the left shows every product in
 * AppCfg.Cfg, tagged as in inspection, template or being set up. The buttons change setProductID
 * or modelProductID in that shared config, save it, then rebuild the list and the active panel;
 * changing the product being set up also releases and re-creates BLL. Import and export copy a
 * product's id-named folder to or from a folder the user picks, and the commit button saves the
 * config with upload flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Sunny.UI;

namespace Brivono.Algorithm.SolidWelding.UI
{
    public partial class FSettingNew : UIForm
    {
        /// <summary>
        /// The four step panels are created once in the constructor and reused; InitPanel only
        /// swaps which one sits in the table.
        /// </summary>
        PanelModelSet pnModelSet;
        PanelLaserSet pnLaserSet;
        PanelRegionSet pnRegionSet;
        PanelParamSet pnParamSet;
        public FSettingNew()
        {
            this.WindowState = FormWindowState.Maximized;

            InitializeComponent();

            pnModelSet = new PanelModelSet();

            pnLaserSet = new PanelLaserSet();

            pnRegionSet = new PanelRegionSet();
          
            pnParamSet = new PanelParamSet();

            // With a debugger attached the form opens maximized, otherwise minimized;
            // FSettingNew_Resize then adjusts the state and records it in BLL.IsMinimized.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.WindowState = FormWindowState.Minimized;
            }
            // The template step panel is placed here directly, so cell (1,1) is filled before any
            // breadcrumb change calls InitPanel.
            tableLayoutAll.Controls.Add(pnModelSet);
            tableLayoutAll.SetCellPosition(pnModelSet, new TableLayoutPanelCellPosition(1, 1));

            LoadProducts();
            tt.SetToolTip(bnCommit, "上传当前在检料型参数至远程数据库", "慧眼", 0xF05A, 32, Sunny.UI.UIColor.Blue);
        }

        /// <summary>
        /// Rebuilds the title and the list from AppCfg.Cfg, and leaves both unchanged when there is
        /// no current product or the set-up id has no product. Each item is "id-model" plus one tag
        /// for each role it holds; e.g. product 3 "A1" that is both in inspection and being set up
        /// becomes "3-A1-(在检)-(建档)". The handlers recover the id by splitting on '-' and taking the
        /// first part, so the id must come first.
        /// </summary>
        void LoadProducts()
        {
            if (AppCfg.Cfg.CurrProduct == null)
                return;
            if(AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID) == null)
            {
                return;
            }

            Text = "慧眼固焊检测-当前在检料型：" + AppCfg.Cfg.CurrProduct.model + " ,料型ID：" + AppCfg.Cfg.CurrProduct.id
               +"——当前建档料型：" + AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID).model + ",料型ID：" + AppCfg.Cfg.setProductID;

            this.tvProduct.Items.Clear();

            // initIndex stays 0 when no product matches setProductID, so the first item is
            // selected.
            int initIndex = 0;

            for (int i = 0; i < AppCfg.Cfg.products.Count; i++)
            {
                ProductInfo pr = AppCfg.Cfg.products[i];
                string item = pr.id.ToString() + "-" + pr.model;
                if (pr.id == AppCfg.Cfg.currrentProductID)
                {
                    item += "-(在检)";
                }
                if (pr.id == AppCfg.Cfg.modelProductID)
                {
                    item += "-(模板)";
                }
                if (pr.id == AppCfg.Cfg.setProductID)
                {
                    item += "-(建档)";
                    initIndex = i;
                }
               
                tvProduct.Items.Add(item);
            }
            // Skipped for an empty list, where index 0 would be out of range; setting
            // SelectedIndex raises tvProduct_SelectedIndexChanged, which updates the buttons.
            if(tvProduct.Items.Count>0)
            {
                tvProduct.SelectedIndex = initIndex;
            }
           
        }

        /// <summary>
        /// Shares the width to the right of the 200-pixel list column evenly among the five steps;
        /// e.g. a client width of 1900 gives (1900-200)/5 = 340 per step.
        /// </summary>
        private void FSettingNew_SizeChanged(object sender, EventArgs e)
        {
            int w = ClientSize.Width - 200;
            StepCrumb.ItemWidth = w / 5;
            StepCrumb.Refresh();

        }

        /// <summary>
        /// The enum order matches the breadcrumb items, so a step's ItemIndex maps straight to its
        /// value.
        /// </summary>
        public enum PanelStatus
        {
            panelModel,
            panelMark,
            panelRotate,
            panelRegion,
            panelTest,
        };


        private void StepCrumb_ItemIndexChanged(object sender, int value)
        {
            InitPanel();
        }

        /// <summary>
        /// Shows the panel for the current step, puts it in cell (1,1) and has it reload the set-up
        /// product. dispose is passed only to the parameter panel's InitProduct, and callers pass
        /// true after the set-up product or its files change. The rotate step has no panel of its
        /// own and only hides the Mark panel.
        /// </summary>
        void InitPanel(bool dispose=false)
        {
            // A negative ItemIndex means no step is selected, and the panels are left as they are.
            if (StepCrumb.ItemIndex < 0)
                return;
            int status = StepCrumb.ItemIndex;
            switch (status)
            {
                case (int)PanelStatus.panelModel:
                    pnLaserSet.Visible = false;
                    pnRegionSet.Visible = false;
                    pnParamSet.Visible = false;
                    pnModelSet.Visible = true;
                    tableLayoutAll.Controls.Add(pnModelSet);
                    tableLayoutAll.SetCellPosition(pnModelSet, new TableLayoutPanelCellPosition(1, 1));
                    pnModelSet.InitProduct();
                    break;
                case (int)PanelStatus.panelMark:
                    pnLaserSet.Visible = true;
                    pnRegionSet.Visible = false;
                    pnModelSet.Visible = false;
                    pnParamSet.Visible = false;
                    tableLayoutAll.Controls.Add(pnLaserSet);
                    tableLayoutAll.SetCellPosition(pnLaserSet, new TableLayoutPanelCellPosition(1, 1));
                    pnLaserSet.InitProduct();
                    break;
                case (int)PanelStatus.panelRotate:
                    pnLaserSet.Visible = false;
                    break;
                case (int)PanelStatus.panelRegion:
                    pnLaserSet.Visible = false;
                    pnRegionSet.Visible = true;
                    pnModelSet.Visible = false;
                    pnParamSet.Visible = false;
                    tableLayoutAll.Controls.Add(pnRegionSet);
                    tableLayoutAll.SetCellPosition(pnRegionSet, new TableLayoutPanelCellPosition(1, 1));
                    pnRegionSet.InitProduct();
                    break;
                case (int)PanelStatus.panelTest:
                    pnLaserSet.Visible = false;
                    pnRegionSet.Visible = false;
                    pnModelSet.Visible = false;
                    pnParamSet.Visible = true;
                    tableLayoutAll.Controls.Add(pnParamSet);
                    tableLayoutAll.SetCellPosition(pnParamSet, new TableLayoutPanelCellPosition(1, 1));
                    pnParamSet.InitProduct(dispose);
                    break;
                default:
                    break;
            }
            // Mono's TableLayoutPanel keeps a cell for hidden controls, so the hidden step panels
            // leave the table and the shown one takes cell (1,1).
            foreach (Control pn in new Control[] { pnModelSet, pnLaserSet, pnRegionSet, pnParamSet })
                if (!pn.Visible) tableLayoutAll.Controls.Remove(pn);
        }

        private void tvProduct_Scroll(object sender, ScrollEventArgs e)
        {
            tvProduct.Refresh();
        }

        /// <summary>
        /// Makes the selected item the product being set up, using the text before the first '-' as
        /// its id. Only when the config saves is BLL released, the list and active panel rebuilt,
        /// and BLL initialized again. A failed InitBLL shows its message in a tip; a failed save
        /// shows nothing here.
        /// </summary>
        private void bnSetParam_Click(object sender, EventArgs e)
        {
            string[] contents = ((string)tvProduct.SelectedItem).Split('-');
            int newID = int.Parse(contents[0]);
            AppCfg.Cfg.setProductID = newID;
            if (AppCfg.Instance.SaveCfg())
            {
               
                BLL.Release();
                this.LoadProducts();
                this.InitPanel(true);
               
                string strInit;
                List<int> cams;
                if (!BLL.InitBLL(out strInit, out cams, false, BLL.IsOffline, false))
                    AppUtil.ShowInfoTip("设置失败！" + strInit);
            }
           
        }

        /// <summary>
        /// Disables each button whose action would change nothing: setting up the product already
        /// being set up, or making the template the template again.
        /// </summary>
        private void tvProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            string[] contents = ((string)tvProduct.SelectedItem).Split('-');
            int newID = int.Parse(contents[0]);
            if (newID == AppCfg.Cfg.setProductID)
            {
                bnSetParam.Enabled = false;
            }
            else
            {
                bnSetParam.Enabled = true;
            }

            if (newID == AppCfg.Cfg.modelProductID)
            {
                bnSetModel.Enabled = false;
            }
            else
            {
                bnSetModel.Enabled = true;
            }

        }

        /// <summary>
        /// On the first resize while BLL.IsFirst is set, a Normal window is raised to Maximized and
        /// the flag is cleared, so this happens once. After that, BLL.IsMinimized is true for
        /// Minimized or Normal and false only for Maximized.
        /// </summary>
        private void FSettingNew_Resize(object sender, EventArgs e)
        {
            if (BLL.IsFirst)
            {
                if (this.WindowState == FormWindowState.Normal)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                BLL.IsFirst = false;
            }

            if (this.WindowState == FormWindowState.Minimized || this.WindowState == FormWindowState.Normal)
            {
                BLL.IsMinimized = true;
            }
            else if (this.WindowState == FormWindowState.Maximized)
            {
                BLL.IsMinimized = false;
            }
        }

        /// <summary>
        /// Runs only when FormClosing was not cancelled, i.e. after the user confirmed the exit.
        /// </summary>
        private void FSettingNew_FormClosed(object sender, FormClosedEventArgs e)
        {
            AppLog.Info("程序被关闭！");
        }

        /// <summary>
        /// SelectedIndex indexes products directly, which relies on LoadProducts adding items in
        /// the order of AppCfg.Cfg.products. On a successful save the list is reloaded, so the
        /// template tag moves to the new item.
        /// </summary>
        private void bnSetModel_Click(object sender, EventArgs e)
        {
            ProductInfo p = AppCfg.Cfg.products[tvProduct.SelectedIndex];
            AppCfg.Cfg.modelProductID = p.id;
            if (AppCfg.Instance.SaveCfg())
            {
                LoadProducts();
                AppUtil.ShowInfoBox("设置当选料型为模板料型成功，后续添加料型时按此料型内的参数复制！");
            }
        }

        /// <summary>
        /// The close goes ahead only if the user answers yes in the ask box.
        /// </summary>
        private void FSettingNew_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(!AppUtil.ShowAskBox("确定要退出程序吗？"))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Replaces the selected product's files with those of a chosen folder named "id_model",
        /// the form bnExport_Click writes. Splitting on both '\\' and '/' takes the last path part;
        /// e.g. C:\out\7_A1 gives id 7 and model "A1". A name without '_' throws on the [1] index,
        /// and the catch reports it. A differing id needs the user's confirmation.
        /// </summary>
        private void bnImport_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();

                if (dialog.ShowDialog() == DialogResult.Cancel)
                    return;

                string path = dialog.SelectedPath;
                string[] contents = path.Split('\\', '/');
                int len = contents.Length;
                string model = contents[len - 1].Split('_')[1];
                int id = int.Parse(contents[len - 1].Split('_')[0]);
                ProductInfo p = AppCfg.Cfg.products[tvProduct.SelectedIndex];
                if (p.id != id)
                {
                    if (!AppUtil.ShowAskBox("列表内选择料型ID（" + p.id.ToString() + "）与文件夹ID（" + id.ToString() + "）不一致，是否需要强制导入？)"))
                        return;
                }
                // Empties the target folder, named by id relative to the working directory, before
                // copying, so files missing from the imported folder do not stay behind.
                DeleteDirRecu(p.id.ToString());
                AppUtil.ShowInfoTip("开始拷贝文件！");
                this.Cursor = Cursors.WaitCursor;
                
                DeepCopyHelper.CopyFolder(path, p.id.ToString());
                // product.xml is rewritten with the selected product's id, materialID, name and
                // model, so the imported settings take the target's identity; BLL.InitCfg then
                // reloads the config, and on success the list and panel are rebuilt.
                ProductInfo p2 = APSerializer.XmlDeserialize<ProductInfo>(p.id.ToString() + "/product.xml");
                p2.id = p.id;
                p2.materialID = p.materialID;
                p2.name = p.name;
                p2.model = p.model;
                APSerializer.XmlSerialize<ProductInfo>(p2, p.id.ToString() + "/product.xml");
                this.Cursor = Cursors.Default;
                AppUtil.ShowInfoTip("文件拷贝完成！");
                if (BLL.InitCfg())
                {
                    LoadProducts();
                    InitPanel(true);
                    AppUtil.ShowInfoBox("料型导入成功！");
                }
               
            }
            catch (System.Exception ex)
            {
                AppLog.Error(ex.ToString());
                AppUtil.ShowErrorBox(ex.Message);
            }
            finally
            {
                // The wait cursor is restored even when the import throws.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies the selected product's id-named folder into an "id_model" subfolder of the chosen
        /// folder, the name bnImport_Click parses back; e.g. product 7 "A1" exported to D:\bak
        /// lands in D:\bak/7_A1/. The subfolder is created first when missing.
        /// </summary>
        private void bnExport_Click(object sender, EventArgs e)
        {
            try
            {
                ProductInfo p = AppCfg.Cfg.products[tvProduct.SelectedIndex];

                FolderBrowserDialog dialog = new FolderBrowserDialog();

                if (dialog.ShowDialog() == DialogResult.Cancel)
                    return;

                string rootPath = "/" +p.id.ToString() + "_" + p.model + "/";

                string path = dialog.SelectedPath;
                if(!Directory.Exists(path + rootPath))
                {
                    Directory.CreateDirectory(path + rootPath);
                }
                DeepCopyHelper.CopyFolder(p.id.ToString(), path + rootPath);

                AppUtil.ShowInfoBox("当前料型:" + p.model + " ,ID:"+p.id.ToString()  + " 导出成功！");
            }
            catch (System.Exception ex)
            {
                AppLog.Error(ex.ToString());
                AppUtil.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// 递归删除文件夹
        /// </summary>
        /// <param name="path"></param>
        private void DeleteDirRecu(string path)
        {
            // Each call catches its own errors, so a failure in one subfolder is reported and the
            // caller's loop goes on with the rest.
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                DirectoryInfo[] fileDir = dir.GetDirectories();
                FileInfo[] file = dir.GetFiles();
                // An empty folder (no files, no subfolders) is removed; otherwise its files are
                // deleted and each subfolder is handled the same way, and the emptied folders stay
                // in place for CopyFolder to write into.
                if (file.Length + fileDir.Length == 0)
                {
                    Directory.Delete(path, true);
                }
                if (file.Length != 0)
                {
                    for (int i = 0; i < file.Length; i++)
                    {
                        // Paths are built from the given relative path with '/', so they resolve
                        // against the working directory, as the copy in bnImport_Click does.
                        string pathFile = path + "/" + file[i].Name;
                        File.Delete(pathFile);
                    }
                }
                if (fileDir.Length != 0)
                {
                    for (int j = 0; j < fileDir.Length; j++)
                    {
                        string pathName = path + "/" + fileDir[j].Name;
                        DeleteDirRecu(pathName);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A file that cannot be deleted is reported, as a stale file may then stay among
                // the imported ones.
                AppUtil.ShowErrorBox("删除文件:" + ex.Message);
            }
        }

        /// <summary>
        /// The answer to the ask box decides whether all files are uploaded and is passed as
        /// SaveCfg's second argument. SaveCfg's result chooses between the success tip and the
        /// error box. The wait cursor is set before the question, so it shows while the box is
        /// open.
        /// </summary>
        private void bnCommit_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                bool res = AppUtil.ShowAskBox("是否上传所有文件？");
                if(AppCfg.Instance.SaveCfg(true,res))
                {
                    AppUtil.ShowInfoTip("参数上传更新成功！");
                }
                else
                {
                    AppUtil.ShowErrorBox("参数上传更新失败！");
                }
            }
            catch (System.Exception ex)
            {
                AppUtil.ShowErrorBox(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
    }
}
