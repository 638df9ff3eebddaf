/*
 * A WinForms control for tuning inspection parameters and trying them on test images. InitProduct
 * loads the configured product's stations and channels into the station combo and channel tabs,
 * InitRegion lists the selected channel's regions in a tree, and picking a node binds that
 * region's settings to one of two property grids. Test images chosen as a file, a folder or the
 * default set become commands in Cmds, keyed by chip number, and the step buttons move nImgIndex
 * through ListImgIndex. Process queues the chosen command on the shared worker BLL.CWP, and
 * OnInspectDone keeps the result and, when display is on, draws the selected channel and fills the
 * per-region defect table. Saving copies combo and checkbox values into the product and config,
 * then resets the worker.
 */
using HalconDotNet;
using Brivono.Algorithm.Comm;
using Brivono.ToolKit.WPF.ColorPicker;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using static Brivono.Client.Proto.InspectService;

namespace Brivono.Algorithm.SolidWelding.UI
{
    public partial class PanelParamSet : UserControl
    {
        /// <summary>
        /// Start folder for the folder dialog; after each pick it becomes the chosen folder, so the
        /// next dialog opens there.
        /// </summary>
        private string SelectPath = "D:\\SoftDatas\\Images";
        string filePath;
        /// <summary>
        /// Image paths gathered by the file or folder buttons; batch reading walks this list in
        /// order.
        /// </summary>
        List<string> ListImg;
        /// <summary>
        /// Chip numbers in the order their images were read successfully; nImgIndex points into it.
        /// Process clears it when display mode is off.
        /// </summary>
        List<int> ListImgIndex;
        /// <summary>
        /// Position in ListImgIndex. After a folder load it is -1, so the first Next lands on 0.
        /// </summary>
        int nImgIndex;
        /// <summary>
        /// Index reported by the last finished inspection; a channel tab switch redraws the stored
        /// result only when this is above 0.
        /// </summary>
        int currIndex;
        /// <summary>
        /// Last result handed back by the worker; InitProduct(true) disposes it, and the channel
        /// and colour-space views read from it.
        /// </summary>
        ResultInfo currResult;
        string pattern = "";
        /// <summary>
        /// Display-mode flag captured when Process queues a command. It decides whether
        /// OnInspectDone draws the result and whether Process empties the navigation list.
        /// </summary>
        bool bShow = false;
        /// <summary>
        /// Commands keyed by chip number (BigIndex). Reading the same chip number again overwrites
        /// the entry.
        /// </summary>
        Dictionary<int, ICmd> Cmds = new Dictionary<int, ICmd>();
        FormSuperRender _HWin;
        /// <summary>
        /// Looks the product up in the config on every access, so a change to setProductID takes
        /// effect without reloading this control.
        /// </summary>
        private ProductInfo CurrProduct
        {
            get { return AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID); }
        }
        /// <summary>
        /// 1-based station number; 0 means none chosen yet, and InitProduct then picks station 1.
        /// </summary>
        int CurPos = 0;//当前工位编号
        List<string> sChannel = new List<string>();
        List<string> filePaths = new List<string>();
        GridItem GI;

        [DllImport("match_dll\\shape_based_matching_test.dll", EntryPoint = "shape_match")]
        public static extern nint shape_match(string mode, nint img_arr, int width, int height, string template_path, string template_save_path, float angle_min, float angle_max, float weak_thresh, float strong_thresh, int duplicate_removal_mode, float match_threshold, float nms_score_thresh, float nms_thresh, string output, bool visualization, ref int result_numbers);

        #region Halcon定义
        HRegion CropRegion;
        HImage CurrImg;
        bool drawRegion;//绘图标记
        /// <summary>
        /// 0-based channel index. It indexes MulRegions, currRegionIDs and a result's Imgs, while
        /// the render window is given this value plus 1.
        /// </summary>
        int currChannelID;//当前通道序号
        HRegion SegRegions;
        HTuple Rows, Cols, Areas;

        /// <summary>
        /// Owner-drawn defect table, built by InitLV and placed on the defect tab; ShowDefectCount
        /// refills it after each displayed result.
        /// </summary>
        ListViewEX lvDefects;
        // 缺陷表的字体（各单元格共用）
        static readonly Font fontCount = new Font("宋体", 9.5F);
        /// <summary>
        /// Bold red-capable font for nonzero counts; zero counts use fontCount. Both are static, so
        /// they are created once and shared by every instance.
        /// </summary>
        static readonly Font fontDefect = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
        /// <summary>
        /// For each channel, the tree index of the region last selected, so switching channels
        /// reselects it. InitProduct rebuilds it with one zero per channel.
        /// </summary>
        List<int> currRegionIDs;
        #endregion

        public PanelParamSet()
        {
            DoubleBuffered = true;
            InitializeComponent();

            // With Tag at 1 the channel tab handler refreshes at once; any other value makes it
            // skip one refresh and reset Tag to 1. The index is set to -1 before the handler is
            // attached, so nothing fires here.
            tabChannels.Tag = 1;//防止关闭tab时不能刷新
            tabChannels.SelectedIndex = -1;

            // The render window is created in code and put in row 1 of tableLayoutMain, under the
            // fixed 200-pixel row that holds the control panel.
            _HWin = new FormSuperRender();
            _HWin.Dock = DockStyle.Fill;
            _HWin.Margin = new Padding(1);
            _HWin.DefaultShowRegionType = ShowRegionType.DefectRegion;
            _HWin.imgChannel = 1;
            tableLayoutMain.Controls.Add(_HWin);

            tableLayoutMain.SetCellPosition(_HWin, new TableLayoutPanelCellPosition(0, 1));


            // Both combos are filled with enum values in declaration order. InitProduct and
            // bnSave_Click convert between item index and enum by casting, which holds only while
            // those values run 0, 1, 2 in that order.
            cbSaveType.Items.Clear();
            foreach (SaveNGType type in Enum.GetValues(typeof(SaveNGType)))
            {
                cbSaveType.Items.Add(type);
            }

            cbSaveNGMode.Items.Clear();
            foreach (SaveNGMode type in Enum.GetValues(typeof(SaveNGMode)))
            {
                cbSaveNGMode.Items.Add(type);
            }

            // Must run after the two enum combos are filled, because it sets their SelectedIndex
            // from the product. InitLV must run before lvDefects is added to the tab.
            InitProduct(false);
            InitLV();
            tpDefect.Controls.Add(lvDefects);
            currChannelID = 0;
            GI = null;

            // When the render window raises ProcUp with a product, the current image is inspected
            // again with that product instead of the configured one.
            _HWin.RefreshRegions();
            _HWin.ProcUp += OnProcMouseUp;
        }

        private void OnProcMouseUp(ProductInfo product)
        {
            Process(product);
        }

        private void InitLV()
        {
            // A SmallImageList sets ListView row height from its image height, so 1x30 images give
            // 30-pixel rows with an icon column one pixel wide.
            ImageList stateImageList = new ImageList();
            stateImageList.ImageSize = new Size(1, 30);
            {
                lvDefects = new ListViewEX();
                lvDefects.Dock = DockStyle.Fill;
                lvDefects.View = View.Details;
                lvDefects.OwnerDraw = true;
                lvDefects.FullRowSelect = true;
                lvDefects.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                lvDefects.HideSelection = false;
                lvDefects.GridLines = true;
                lvDefects.BackColor = Color.FromArgb(235, 243, 255);
                lvDefects.BorderStyle = System.Windows.Forms.BorderStyle.None;
                lvDefects.MultiSelect = false;
                lvDefects.HeaderStyle = ColumnHeaderStyle.Nonclickable;//屏蔽列表头的点击交互
                lvDefects.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                lvDefects.Margin = new Padding(1);
                lvDefects.SmallImageList = stateImageList;
                // The first column shows the region's defect name. The 19 columns after it match
                // the 19 counters ShowDefectCount creates per region, counter m going to column
                // m+1.
                lvDefects.Columns.Add("区域描述", 140, HorizontalAlignment.Center);
                lvDefects.Columns.Add("2黑白点", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("3黑白点", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("4Finger多金", 120, HorizontalAlignment.Center);
                lvDefects.Columns.Add("5断开", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("6CBHuan", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("7CB主条", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("8Mesa缺失", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("9圈状", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("10Bin值", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("11PV残留", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("12跨区域", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("13多胞多晶", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("14暗断线", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("15晶粒错误", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("16划痕检测", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("17灰度", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("18尺寸测量", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("19LD偏移", 70, HorizontalAlignment.Center);
                lvDefects.Columns.Add("20字符识别", 70, HorizontalAlignment.Center);
            }
        }

        private void cbPos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Combo index 0 is station 1. InitProduct detaches this handler while it refills and
            // reselects the combo, so its own index change does not call back here.
            CurPos = cbPos.SelectedIndex + 1;
            _HWin.CurPos = CurPos;
            _HWin.RefreshRegions();
            InitProduct();

        }

        /// <summary>
        /// 产品加载
        /// </summary>
        /// <param name="bDispose">释放之前的结果</param>
        /// <returns></returns>
        public bool InitProduct(bool bDispose = false)
        {
            // Only when asked is the stored result disposed; otherwise it stays for redraws after
            // the reload.
            if (bDispose)
            {
                currResult?.Dispose();
                currResult = null;
            }

            // The save-mode combo index equals the config's saveMode number.
            cbSaveMode.SelectedIndex = AppCfg.Cfg.saveMode;

            sChannel.Clear();
            if (CurrProduct != null)
            {
                // Both handlers are detached before items and tab pages are cleared, so the
                // rebuild does not trigger refreshes halfway through.
                cbPos.SelectedIndexChanged -= cbPos_SelectedIndexChanged;
                cbPos.Items.Clear();
                tabChannels.SelectedIndexChanged -= tabChannels_SelectedIndexChanged;
                //工位加载
                for (int p = 1; p <= CurrProduct.Positions.Count; p++)
                {
                    // Items are labelled from 1, so item p-1 is station p.
                    cbPos.Items.Add("工位" + p);//工位加载
                    // With no station chosen, the first one becomes current.
                    if (CurPos == 0)
                    {
                        CurPos = p;
                    }
                    if (CurPos == p)//当前工位
                    {
                        {
                            // Tabs are rebuilt only for the current station: one page per channel,
                            // labelled from 1. Each channel's remembered region is reset to node
                            // 0.
                            tabChannels.TabPages.Clear();
                            currRegionIDs = new List<int>();
                            for (int i = 0; i < CurrProduct.GetPos(CurPos).ChannelCount; i++)
                            {
                                TabPage tp = new TabPage();
                                tp.Text = "通道" + (i + 1).ToString();
                                tabChannels.TabPages.Add(tp);       //增加窗体的tab 页标签
                                currRegionIDs.Add(0);
                            }

                            ckMergeChannel.Checked = CurrProduct.GetPos(CurPos).MergeChannel;
                        }
                    }
                }

                // Enum values are cast to combo indexes; the enum ordering rule from the
                // constructor applies.
                cbSaveType.SelectedIndex = (int)CurrProduct.SaveType;
                cbSaveNGMode.SelectedIndex = (int)CurrProduct.SaveMode;

            }
            // Station p is item p-1. With no product CurPos may stay 0, which gives index -1 and
            // leaves the combo empty.
            cbPos.SelectedIndex = CurPos - 1;
            // The handler is reattached before the channel index is set, so a change of index
            // refreshes the view. The explicit RefreshChannel below covers the case where the
            // index does not change.
            tabChannels.SelectedIndexChanged += tabChannels_SelectedIndexChanged;
            tabChannels.SelectedIndex = currChannelID;
            RefreshChannel();

            // The render window reloads its regions for the current station.
            _HWin.RefreshRegions();

            // Reattached last so that setting the combo index above does not re-enter InitProduct.
            cbPos.SelectedIndexChanged += cbPos_SelectedIndexChanged;
            return true;
        }

        /// <summary>
        /// 通道切换刷新
        /// </summary>
        private void RefreshChannel()
        {
            // The render window counts channels from 1.
            _HWin.imgChannel = currChannelID + 1;
            // With display on, the stored result is redrawn for the new channel. With it off, the
            // window only switches to single-select mode.
            if (ckShowMode.Checked)
            {
                _HWin.IsSelectSmall = false;
                if (currResult != null)
                {
                    _HWin.LstGraphics = new List<ObjectItem>();
                    _HWin.TextList = new List<TextItem>();
                    _HWin.IsSelectSmall = false;
                    // The current channel index picks which result image to show.
                    int i = currChannelID;
                    if (currResult.SmallsByRow != null)
                    {
                        _HWin.SmallsByRow = currResult.SmallsByRow;
                        _HWin.SpaceImages = currResult.SpaceImgs;
                    }
                    if (currResult.Imgs != null && currResult.Imgs[i] != null)
                    {
                        currResult.Imgs[i].GetImageSize(out int width, out int height);
                        // Overlay text with processing time, search time and chip number, placed
                        // 160 pixels above the bottom edge of the image.
                        _HWin.TextList.Add(new TextItem(height - 160, -500, "ProcTime:" + currResult.ProcTime + ",FindTime:" + currResult.FindTime + ",BigIndex:" + currResult.BigIndex, "yellow"));
                        _HWin.SetHImage(currResult.Imgs[i], false, false);
                    }
                    else
                    {
                        // A result without an image for this channel is reported, and nothing is
                        // drawn.
                        AppUtil.ShowErrorBox("通道" + (i + 1) + "为空");
                    }
                }
            }
            else
            {
                //单选模式
                _HWin.IsSelectSmall = true;
            }
            // The region tree is rebuilt for the channel in every case, shown or not.
            InitRegion();
        }

        private void InitRegion()
        {
            // Updates are held until EndUpdate. The early return below also calls EndUpdate, so
            // painting always resumes.
            tvRegions.BeginUpdate();
            tvRegions.Nodes.Clear();
            tvRegions.CheckBoxes = false;
            if (CurrProduct != null)
            {
                // -1 means no channel tab is selected, so there is no region list to show.
                if (currChannelID == -1) { tvRegions.EndUpdate(); return; }
                // Region lists are stored per station and then per 0-based channel.
                List<RegionInfo> regions = CurrProduct.GetPos(CurPos).MulRegions[currChannelID];
                for (int i = 0; i < regions.Count; i++)
                {
                    // Node text example: region id 3 named A becomes "区域3-A", then "(1520)" if its
                    // file holds 1520 pixels, "(文件缺失)" if the file is absent, or "(关闭)" if the
                    // region is disabled.
                    string content = "区域" + regions[i].id + "-" + regions[i].DefectName;
                    if (regions[i].enabled)
                    {
                        // Region files are found relative to the working directory, e.g. product
                        // id P1, station 2, channel 0, region 3 gives "P1/Pos2/region_0_3.tif".
                        if (System.IO.File.Exists(CurrProduct.id + "/Pos" + CurPos + "/region_" + currChannelID + "_" + regions[i].id + ".tif"))
                        {
                            // The region is loaded only to read its area and is disposed right
                            // away.
                            HRegion region = new HRegion();
                            region.ReadRegion(CurrProduct.id + "/Pos" + CurPos + "/region_" + currChannelID + "_" + regions[i].id + ".tif");
                            content += $"({region.Area})";
                            region.Dispose();
                        }
                        else
                        {
                            content += $"(文件缺失)";
                        }
                    }
                    else
                    {
                        content += $"(关闭)";
                    }
                    // Node order follows the list, so a node's Index is its position in
                    // MulRegions; every grid and tree handler relies on this.
                    tvRegions.Nodes.Add(content);
                }

                if (tvRegions.Nodes.Count > 0 && currRegionIDs != null)
                {
                    // Setting SelectedNode raises AfterSelect, which binds the remembered region
                    // of this channel to the property grid.
                    tvRegions.SelectedNode = tvRegions.Nodes[currRegionIDs[currChannelID]];
                }
            }
            tvRegions.EndUpdate();
        }

        //参数修改
        private void proGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // The grid edits the region object bound in AfterSelect. Writing it back at the node's
            // index keeps the list in step, but only in memory; bnSave_Click writes it to the
            // config.
            TreeNode node = tvRegions.SelectedNode;
            if (node != null)
            {
                CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index] = (RegionInfo)proGrid1.SelectedObject;
                AppUtil.ShowSuccessTip("参数暂存成功！");
                // Logs which product model, station, channel and node was changed, then the edited
                // item with its old and new values.
                AppLog.Info("料型" + CurrProduct.model + "工位" + CurPos + "通道" + (currChannelID + 1) + node.FullPath + "参数已修改");
                AppLog.Info(e.ChangedItem.Parent.Parent.Label + " " + e.ChangedItem.Label + ":从" + e.OldValue?.ToString() + "改为" + e.ChangedItem.Value?.ToString());
            }
            else
            {
                // Without a selected node there is no region to write back to.
                AppUtil.ShowErrorTip("未选择区域节点！");
            }
        }

        /// <summary>
        /// 打开单个文件处理
        /// </summary>
        private void bnFile_Click(object sender, EventArgs e)
        {
            // Multiselect is on, but FileName gives only the first selected file, and that file
            // alone is loaded.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Title = "请选择文件";
            dialog.Filter = "*.jpg|";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    filePath = dialog.FileName;
                    // The old image is disposed only after the window holds the new one, so the
                    // window never shows a freed image.
                    HImage oldImg = CurrImg;
                    CurrImg = new HImage();
                    CurrImg.ReadImage(filePath);
                    _HWin.SetHImage(CurrImg, false, false);
                    oldImg?.Dispose();
                    _HWin.SetHImage();
                    // Every previous command is disposed. The keys are copied first because
                    // removing entries while enumerating Keys throws InvalidOperationException.
                    if (Cmds != null && Cmds.Count > 0)
                    {
                        List<int> ints = new List<int>();
                        foreach (var key in Cmds.Keys)
                        {
                            ints.Add(key);
                        }

                        foreach (var item in ints)
                        {
                            Cmds[item].Dispose();
                            Cmds.Remove(item);
                        }
                    }
                    Cmds = new Dictionary<int, ICmd>();
                    ListImgIndex = new List<int>();
                    ListImg = new List<string> { filePath };
                    // Extension from the last three characters, e.g. "D:/img/12-3.jpg" gives
                    // "jpg".
                    pattern = filePath.Substring(filePath.Length - 3, 3);

                    // Built with needShow set. nImgIndex 0 then makes Current inspect this chip;
                    // if CreateCmd failed, Cmds stays empty and the buttons are left as they were.
                    CreateCmd(filePath, true);
                    nImgIndex = 0;
                    if (Cmds.Count > 0) CheckBNStatus();
                }
                catch (Exception exc)
                {
                    AppUtil.ShowErrorBox(exc.ToString());
                }
            }
        }

        /// <summary>
        /// Two name forms are accepted. "12-3.bmp" gives chip 12, and each channel file is formed
        /// by replacing the last five characters with the channel number, so two channels give
        /// "12-1.bmp" and "12-2.bmp". "1-2-37.jpg" gives chip 37, and the files are
        /// "&lt;folder&gt;/X-1-37.jpg", "&lt;folder&gt;/X-2-37.jpg", where X is the selected
        /// station.
        /// </summary>
        private void CreateCmd(string sPath, bool needShow = false)
        {
            try
            {
                //给Cmd赋值
                ICmd cmd;
                string fileName = System.IO.Path.GetFileName(sPath);
                string filePostfix = System.IO.Path.GetDirectoryName(sPath);
                string[] nameSplit = fileName.Split('.');
                // Only the part before the first dot is used, so a name with extra dots loses the
                // rest.
                string[] chipNameSplit = nameSplit[0].Split('-');
                ResultInfo result = new ResultInfo();
                result.ImgFiles = new List<string>();
                int waferID = 0;
                int chipIndexX = 0;
                int chipIndexY = 0;
                if (chipNameSplit.Length == 2)
                {
                    // The station number comes from the combo, not from the file name.
                    chipIndexX = cbPos.SelectedIndex + 1;
                    chipIndexY = int.Parse(chipNameSplit[0]);
                    // int.Parse throws FormatException on a non-numeric part; the catch below
                    // shows a tip, and no command is added.
                    waferID = (int.Parse(chipNameSplit[1]));
                    var pattern = sPath.Substring(sPath.Length - 3, 3);
                    for (int i = 0; i < CurrProduct.GetPos(CurPos).ChannelCount; i++)
                    {
                        var path = sPath.Substring(0, sPath.Length - 5);
                        result.ImgFiles.Add(path + (i + 1) + "." + pattern);
                    }
                }
                else if (chipNameSplit.Length == 3)
                {
                    chipIndexX = cbPos.SelectedIndex + 1;
                    chipIndexY = int.Parse(chipNameSplit[2]);
                    waferID = (int.Parse(chipNameSplit[1]));
                    var pattern = sPath.Substring(sPath.Length - 3, 3);
                    for (int i = 0; i < CurrProduct.GetPos(CurPos).ChannelCount; i++)
                    {
                        result.ImgFiles.Add(filePostfix + "/" + chipIndexX + "-" + (i + 1) + "-" + chipIndexY + "." + pattern);
                    }
                }
                else
                {
                    // Names with any other number of dash-separated parts are rejected.
                    throw new FormatException("文件名格式有误");
                }
                // The chip number is both the Cmds key and the entry appended to ListImgIndex,
                // which the previous/next buttons walk through; it is listed once its images are read.
                result.BigIndex = chipIndexY;
                // The station number is cast straight to the position enum.
                result.Pos = (InspectPos)chipIndexX;
                result.Imgs = new List<HImage>();
                foreach (string file in result.ImgFiles)
                {
                    // All channel images are read now. A missing file throws before anything is
                    // added, so Cmds and ListImgIndex stay unchanged on failure.
                    result.Imgs.Add(new HImage(file));
                }

                result.needShow = needShow;
                result.WaferTitle = "TEST";
                result.IsCenter = true;
                // Command id example: "TEST|37".
                result.CmdIndex = result.WaferTitle + "|" + result.BigIndex;
                cmd = new ICmd();
                cmd.result = result;
                cmd.CmdIndex = result.CmdIndex;
                // A repeated chip number replaces the stored command, while ListImgIndex still
                // gets another entry, so stepping visits that number twice and both visits use the
                // newest command.
                if (Cmds.ContainsKey(result.BigIndex))
                {
                    Cmds[result.BigIndex] = cmd;
                }
                else
                {
                    Cmds.Add(result.BigIndex, cmd);
                }
                ListImgIndex.Add(result.BigIndex);
            }
            catch (Exception ex)
            {
                AppUtil.ShowErrorTip("读取照片出错：" + System.IO.Path.GetFileName(sPath) + "，" + ex.Message);
            }
        }


        /// <summary>
        /// 打开图片
        /// </summary>
        private void CreateCmds()
        {
            try
            {
                // The busy cursor is shown for the batch and restored in finally, even after an
                // exception.
                this.Cursor = System.Windows.Forms.Cursors.AppStarting;
                for (int i = 0; i < ListImg.Count; i++)
                {
                    CreateCmd(ListImg[i]);

                    // DoEvents after each file lets the window repaint and take input while a long
                    // folder is read.
                    System.Windows.Forms.Application.DoEvents();
                }

                // The count reported is the number of distinct chip numbers, not the number of
                // files.
                if (Cmds.Count > 0) CheckBNStatus();
                AppUtil.ShowInfoTip("批量读取照片结束:" + Cmds.Count);
            }
            catch (Exception ex)
            {
                AppUtil.ShowErrorBox("读取照片出错：" + ex.ToString());
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }


        private void bnFolder_Click(object sender, EventArgs e)
        {
            // A cancelled dialog leaves everything unchanged.
            FBD.SelectedPath = SelectPath;
            if (FBD.ShowDialog() == System.Windows.Forms.DialogResult.Cancel) return;
            SelectPath = FBD.SelectedPath;

            //查询文件夹的jpg或者bmp照片
            string[] jpgFiles = System.IO.Directory.GetFiles(SelectPath, "*.jpg");
            string[] bmpFiles = System.IO.Directory.GetFiles(SelectPath, "*.bmp");
            // Existing commands are dropped before the search result is known, so an empty folder
            // still clears them.
            foreach (var cmd in Cmds.Values) cmd.Dispose();
            Cmds = new Dictionary<int, ICmd>();
            if (jpgFiles.Length > 0 || bmpFiles.Length > 0)
            {
                // jpg files win; bmp files are used only when the folder has no jpg.
                if (jpgFiles.Length > 0)
                {
                    ListImg = new List<string>();
                    ListImg.AddRange(jpgFiles);
                    ListImgIndex = new List<int>();
                    // -1 so the first Next inspects entry 0; Current and Previous stay disabled
                    // until then.
                    nImgIndex = -1;
                    pattern = "jpg";
                    AppUtil.ShowInfoTip("查找到" + jpgFiles.Length + "张jpg照片");
                    CreateCmds();
                }
                else if (bmpFiles.Length > 0)
                {

                    ListImg = new List<string>();
                    ListImg.AddRange(bmpFiles);
                    ListImgIndex = new List<int>();
                    nImgIndex = -1;
                    pattern = "bmp";
                    AppUtil.ShowInfoTip("查找到" + bmpFiles.Length + "张bmp照片");
                    CreateCmds();
                }
            }
            else
            {
                AppUtil.ShowInfoTip("未查找到照片！");
            }

        }

        private void CheckBNStatus()
        {
            // Example with 3 entries: at -1 only Next is on; at 0, Next and Current; at 2, Current
            // and Previous.
            bnNext.Enabled = Cmds.Count > 0 && ListImgIndex.Count > 0 && nImgIndex < ListImgIndex.Count - 1;
            bnCurr.Enabled = Cmds.Count > 0 && ListImgIndex.Count > 0 && nImgIndex < ListImgIndex.Count && nImgIndex > -1;
            bnPre.Enabled = Cmds.Count > 0 && ListImgIndex.Count > 0 && nImgIndex > 0;
        }

        private void bnImport_Click(object sender, EventArgs e)
        {
            try
            {
                // Default test images come from the configured single-image folder.
                string path =AppCfg.Cfg.singleImgPath;
                if (System.IO.Directory.Exists(path))
                {
                    var files = System.IO.Directory.GetFiles(path, "*.bmp");
                    // At least as many bmp files as the station has channels are needed before any
                    // is tried.
                    if (files.Length >= CurrProduct.GetPos(CurPos).ChannelCount)
                    {
                        ListImgIndex = new List<int>();
                        pattern = "bmp";
                        // Looks for the first file whose second dash-separated field is 1, e.g.
                        // "1-1-37.bmp", and uses it as the channel-1 image; CreateCmd then builds
                        // the other channel paths from it.
                        int j = -1;
                        for (int i = 0; i < files.Length; i++)
                        {
                            string str = files[i];
                            string[] nameSplit = str.Split('.');
                            string[] chipNameSplit = nameSplit[0].Split('-');
                            // A non-numeric field throws and ends in the error box from the catch
                            // below.
                            var ImgChannel = int.Parse(chipNameSplit[1]);
                            if (ImgChannel == 1)
                            {
                                j = i;
                                break;
                            }
                        }
                        if (j != -1)
                        {
                            // Existing commands are kept, but ListImgIndex was reset, so only the
                            // imported chip can be stepped to.
                            CreateCmd(files[j], true);
                            nImgIndex = 0;
                            if (Cmds.Count > 0) CheckBNStatus();
                            if (ListImgIndex.Count > 0) AppUtil.ShowInfoTip("导入图片成功！");
                        }
                        else
                        {
                            AppUtil.ShowErrorBox("图片通道序号有误");
                        }
                    }
                    else
                    {
                        AppUtil.ShowErrorBox("图片数目少于通道数:" + files.Length);
                    }
                }
                else
                {
                    AppUtil.ShowErrorBox($"路径:{path}不存在！");
                }
            }
            catch (Exception ex)
            {
                AppUtil.ShowErrorBox(ex.Message);
            }
        }

        private void bnReadImgs_Click(object sender, EventArgs e)
        {
            // 重新批量读取选择文件夹查找到的照片，下一张从第一张开始
            if (ListImg == null || ListImg.Count == 0)
            {
                AppUtil.ShowInfoTip("未查找到照片！");
                return;
            }
            // All earlier commands are disposed and the navigation list is reset, so the folder's
            // images are read again from scratch.
            foreach (var cmd in Cmds.Values) cmd.Dispose();
            Cmds = new Dictionary<int, ICmd>();
            ListImgIndex = new List<int>();
            nImgIndex = -1;
            CreateCmds();
        }

        private void bnNext_Click(object sender, EventArgs e)
        {
            // Moves forward, then inspects. An index past the end is ignored by Process.
            nImgIndex++;
            Process();
        }

        private void bnCurr_Click(object sender, EventArgs e)
        {
            Process();
        }

        private void bnPre_Click(object sender, EventArgs e)
        {
            // Moves back, then inspects; below 0 Process does nothing.
            nImgIndex--;
            Process();
        }

        /// <summary>
        /// Resets the inspection worker and queues the command at nImgIndex; nothing happens while
        /// no image is listed there. When a product is passed in from the image window, it is used
        /// instead of the configured product. The result arrives later through OnInspectDone.
        /// </summary>
        private void Process(ProductInfo product = null)
        {
            // Index outside the list: nothing to process.
            if (ListImgIndex == null || nImgIndex < 0 || nImgIndex >= ListImgIndex.Count) return;
            // The worker is reset with the configured product before each run.
            BLL.CWP.Init(CurrProduct, true);
            _HWin.DisposeObj();
            _HWin.SetHImage();
            // The command can be gone when an earlier run with display off removed it in
            // OnInspectDone.
            if (Cmds.ContainsKey(ListImgIndex[nImgIndex]))
            {
                // Display mode is copied into the config and into bShow; the worker and
                // OnInspectDone both read it.
                AppCfg.Cfg.procAll = true;
                AppCfg.Cfg.showMode = ckShowMode.Checked;
                bShow = AppCfg.Cfg.showMode;
                ICmd cmd = Cmds[ListImgIndex[nImgIndex]];
                if (product != null)
                {
                    cmd.NewProduct = product;
                    BLL.CWP.CurrProduct = product;
                }
                else
                {
                    cmd.NewProduct = CurrProduct;
                    BLL.CWP.CurrProduct = CurrProduct;
                }

                // If the image list is null, the channel images are read again from the stored
                // file paths.
                if (cmd.result.Imgs == null)
                {
                    cmd.result.Imgs = new List<HImage>();
                    for (int i = 0; i < cmd.result.ImgFiles.Count; i++)
                    {
                        var img = new HImage(cmd.result.ImgFiles[i]);
                        cmd.result.Imgs.Add(img);
                    }
                }
                cmd.result.needShow = AppCfg.Cfg.showMode;
                // Removing before adding keeps a single subscription, even when the same command
                // is queued many times.
                cmd.InspectDoneEvent -= OnInspectDone;
                cmd.InspectDoneEvent += OnInspectDone;
                // Queued on the worker; the result arrives later through OnInspectDone.
                BLL.CWP.AddShmImg(cmd);
                CheckBNStatus();
            }
            // With display off each image is inspected once: the list is emptied and every step
            // button is disabled.
            if (!bShow)
            {
                ListImgIndex.Clear();
                CheckBNStatus();
            }
        }

        private void OnInspectDone(int nIndex, ResultInfo result)
        {
            // The index and result are kept so a later channel switch can redraw them.
            currIndex = nIndex;
            currResult = result;
            ICmd cmd = Cmds[result.BigIndex];
            // With display off the finished command is disposed and removed, so its chip number
            // can no longer be processed.
            if (!AppCfg.Cfg.showMode)
            {
                cmd.Dispose();
                Cmds.Remove(result.BigIndex);
            }
            if (bShow)
            {
                ShowResult(nIndex, result);
            }
        }
        #region 显示
        private void ShowResult(int nIndex, ResultInfo result)
        {
            _HWin.LstGraphics = new List<ObjectItem>();
            _HWin.TextList = new List<TextItem>();
            // The selected tab index picks the result image and the row of per-channel results.
            int i = tabChannels.SelectedIndex;
            if (result != null && result.Imgs != null && result.Imgs.Count > i)
            {
                // Cleared when absent, so small images from an earlier result are not drawn again.
                if (result.SmallsByRow != null)
                {
                    _HWin.SmallsByRow = result.SmallsByRow;
                    _HWin.SpaceImages = result.SpaceImgs;
                }
                else
                {
                    _HWin.SmallsByRow = null;
                    _HWin.SpaceImages = null;
                }
                _HWin.AiDetects = result.AIDetects;
                if (result.Imgs[i] != null)
                {
                    result.Imgs[i].GetImageSize(out int width, out int height);
                    _HWin.TextList.Add(new TextItem(height - 160, -500, "ProcTime:" + result.ProcTime + ",FindTime:" + result.FindTime + ",BigIndex:" + result.BigIndex, "yellow"));
                    // The render window counts channels from 1.
                    _HWin.imgChannel = tabChannels.SelectedIndex + 1;
                    _HWin.SetHImage(result.Imgs[i], false, false);
                }
                else
                {
                    AppUtil.ShowErrorBox("通道" + (i + 1) + "为空");
                }
                // The defect table is refilled only when the result holds an image list for this
                // channel.
                ShowDefectCount(result);
            }
        }
        private void ShowDefectCount(ResultInfo result)
        {
            int i = tabChannels.SelectedIndex;
            List<RegionDispInfo> lstRegion = new List<RegionDispInfo>();
            // One display entry per region of the channel, each with 19 zeroed counters, one per
            // count column.
            for (int n = 0; n < CurrProduct.GetPos(CurPos).MulRegions[i].Count; n++)
            {
                RegionDispInfo regionDispInfo = new RegionDispInfo();
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                regionDispInfo.DefectCounts.Add(0);
                lstRegion.Add(regionDispInfo);
            }
            if (result.SmallsByRow != null)
            {
                // Rows are read by key 1 through Count.
                for (int j = 1; j <= result.SmallsByRow.Count; j++)
                {
                    for (int k = 0; k < result.SmallsByRow[j].SmallInfos.Count; k++)
                    {
                        var lstSmall = result.SmallsByRow[j].SmallInfos[k];
                        if (lstSmall.RegionResult.Count > 0)
                        {
                            // Results are indexed channel, then region, then check. A false value
                            // counts as a defect: RegionResult[0][2][4] false adds 1 to region 2's
                            // counter 4, shown in column "6CBHuan".
                            for (int l = 0; l < lstSmall.RegionResult[i].Count; l++)
                            {
                                if (lstSmall.RegionResult[i][l].Count > 0)
                                {
                                    for (int m = 0; m < lstSmall.RegionResult[i][l].Count; m++)//结果按通道编排
                                    {
                                        if (!lstSmall.RegionResult[i][l][m])
                                        {
                                            lstRegion[l].DefectCounts[m]++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            lvDefects.BeginUpdate();
            lvDefects.Items.Clear();
            for (int m = 0; m < CurrProduct.GetPos(CurPos).MulRegions[i].Count; m++)
            {
                ListViewItem item = new ListViewItem();
                item.Text = CurrProduct.GetPos(CurPos).MulRegions[i][m].DefectName;
                item.Font = fontCount;

                for (int k = 0; k < lstRegion[m].DefectCounts.Count; k++)
                {
                    // Nonzero counts use red text and the bold font; zero counts use black with
                    // the plain font.
                    Color color = (lstRegion[m].DefectCounts[k] > 0 ? Color.Red : Color.Black);
                    Font font = (lstRegion[m].DefectCounts[k] > 0) ? fontDefect : fontCount;

                    item.SubItems.Add(lstRegion[m].DefectCounts[k].ToString(), color, Color.LightSteelBlue, font);
                }
                item.ToolTipText = lstRegion[m].Name;
                lvDefects.Items.Add(item);
            }
            lvDefects.EndUpdate();
        }

        #endregion


        private void tabInsType_SelectedIndexChanged(object sender, EventArgs e)
        {
            TreeNode node = tvRegions.SelectedNode;
            if (node != null)
            {
                // The tab index becomes the region's inspection type, and the region is bound to
                // the matching grid: tab 0 uses the normal grid, any other tab the special grid.
                CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index].InsType = (InspectType)tabInsType.SelectedIndex;
                if (tabInsType.SelectedIndex == 0)
                    proGrid1.SelectedObject = CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index];
                else
                    proGrid2.SelectedObject = CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index];
            }
            else
            {
                AppUtil.ShowErrorTip("未选择区域节点！");
            }
        }

        /// <summary>
        /// 选择不同的Tab页
        /// </summary>
        private void tabChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 is ignored, so clearing the tabs keeps the last channel number.
            if (tabChannels.SelectedIndex >= 0)
                currChannelID = tabChannels.SelectedIndex;
            // Tag 1 refreshes now. Any other value skips this one refresh and restores 1.
            if ((int)tabChannels.Tag == 1)
            {
                RefreshChannel();
            }
            else
            {
                tabChannels.Tag = 1;
            }

            // The stored result is redrawn for the new channel.
            if (currIndex > 0 && currResult != null)
            {
                ShowResult(currIndex, currResult);
            }
        }

        private void tvRegions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            // Remembered so InitRegion can reselect this node when the channel comes back.
            currRegionIDs[currChannelID] = node.Index;
            // Selecting a node also sets the region's inspection type to the open grid tab.
            CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index].InsType = (InspectType)tabInsType.SelectedIndex;
            if (tabInsType.SelectedIndex == 0)
            {
                // The grid is cleared, then rebound after a 50 ms pause on the UI thread, so it
                // always rebuilds for the new object.
                proGrid1.SelectedObject = null;
                Thread.Sleep(50);
                proGrid1.SelectedObject = CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index];
            }
            else
            {
                proGrid2.SelectedObject = null;
                Thread.Sleep(50);
                proGrid2.SelectedObject = CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index];
            }
        }

        private void proGrid2_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            TreeNode node = tvRegions.SelectedNode;
            if (node != null)
            {
                // Writes the edited region back in memory like the normal grid, but without
                // logging the change.
                CurrProduct.GetPos(CurPos).MulRegions[currChannelID][node.Index] = (RegionInfo)proGrid2.SelectedObject;
                AppUtil.ShowSuccessTip("参数暂存成功！");
            }
            else
            {
                AppUtil.ShowErrorTip("未选择区域节点！");
            }
        }

        /// <summary>
        /// 暂存
        /// </summary>
        private void bnSave_Click(object sender, EventArgs e)
        {
            // Station, merge and save-format settings are written into the product, then the whole
            // config is saved.
            AppCfg.Cfg.saveMode = cbSaveMode.SelectedIndex;

            var currProduct = CurrProduct;

            currProduct.GetPos(CurPos).MergeChannel = ckMergeChannel.Checked;
            currProduct.SaveType = (SaveNGType)cbSaveType.SelectedIndex;
            currProduct.SaveMode = (SaveNGMode)cbSaveNGMode.SelectedIndex;
            // Only a successful save resets the worker and rebuilds the tree, which re-reads
            // region areas from their files.
            if (AppCfg.Instance.SaveCfg())
            {
                AppUtil.ShowInfoBox("参数保存成功！");
                //清空图像处理数据进行更新
                BLL.CWP.Init(CurrProduct, true);//发送重置命令
                InitRegion();
            }
        }

        private void bnLevel_Click(object sender, EventArgs e)
        {
            FColorPicker fColorPicker = new FColorPicker();

            // On OK the normal grid is repainted so it shows any values the picker changed.
            if (fColorPicker.ShowDialog() == DialogResult.OK)
            {
                proGrid1.Refresh();
            }
        }

        /// <summary>
        /// 参数列表选择不同节点
        /// </summary>
        private void proGrid1_SelectedObjectsChanged(object sender, EventArgs e)
        {
            proGrid1.ResetSelectedProperty();
        }

        private void bnCheckModel_Click(object sender, EventArgs e)
        {
            if (currResult != null)
            {
                FCustomRGB fCustomRGB = new FCustomRGB();
                // Spaces 2 to 4 (R, G, B) of the current channel are passed; SpaceImgs must be
                // filled for that channel or this throws.
                fCustomRGB.InitData(currResult.SpaceImgs[currChannelID][2], currResult.SpaceImgs[currChannelID][3], currResult.SpaceImgs[currChannelID][4]);
                fCustomRGB.ShowDialog();
            }
            else
            {
                AppUtil.ShowErrorBox("处理结果或SpaceImages为空！");
            }
        }

        private void bnAIDefectLevel_Click(object sender, EventArgs e)
        {
            FAiNGLevel fAiNGLevel = new FAiNGLevel();
            // The dialog opens only when its data loads.
            if (fAiNGLevel.InitData())
            {
                fAiNGLevel.ShowDialog();
            }
        }

        private void bnDark_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Title = "请选择文件";
            dialog.Filter = "*.jpg|";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    filePath = dialog.FileName;
                    // The old image is disposed only after the window holds the new one.
                    HImage oldImg = CurrImg;
                    CurrImg = new HImage();
                    CurrImg.ReadImage(filePath);
                    _HWin.SetHImage(CurrImg, false, false);
                    oldImg?.Dispose();
                    _HWin.SetHImage();
                    var check = new CheckTool();
                    byte[] bytes = null;

                    if (CurrImg != null && CurrImg.IsInitialized())
                    {
                        CurrImg.GetImageSize(out int width, out int height);
                        CurrImg.Rgb1ToGray().Dispose();
                        // The three separate colour planes are packed into one interleaved buffer
                        // with blue, green, red per pixel. For a 4x2 image the buffer is 24 bytes,
                        // and pixel row 1, column 2 starts at 1*4*3+2*3 = 18.
                        bytes = new byte[width * height * 3];
                        CurrImg.GetImagePointer3(out IntPtr ptrR, out IntPtr ptrG, out IntPtr ptrB, out string type, out int imgW, out int imgH);

                        var bR = new byte[width * height];
                        var bG = new byte[width * height];
                        var bB = new byte[width * height];

                        System.Runtime.InteropServices.Marshal.Copy(ptrR, bR, 0, bR.Length);
                        System.Runtime.InteropServices.Marshal.Copy(ptrG, bG, 0, bR.Length);
                        System.Runtime.InteropServices.Marshal.Copy(ptrB, bB, 0, bR.Length);

                        for (int i = 0; i < imgH; i++)
                        {
                            for (int j = 0; j < imgW; j++)
                            {
                                bytes[i * width * 3 + j * 3] = bB[i * width + j];
                                bytes[i * width * 3 + j * 3 + 1] = bG[i * width + j];
                                bytes[i * width * 3 + j * 3 + 2] = bR[i * width + j];
                            }
                        }
                        // The packed buffer goes to the standard-plate check with 3 channels, and
                        // its result is logged.
                        var result1 = check.CheckStd(bytes, 3, width, height, 2997.5, out List<double> laserPoints);
                        AppLog.Info("棋盘格标准片：" + result1);
                        // The laser check refills laserPoints, and each offset is logged with a
                        // 1-based number.
                        result1 = BLL.CWP.checkTool.CheckLaserPoint(bytes, 3, width, height, out laserPoints);
                        for (int i = 0; i < laserPoints.Count; i++)
                        {
                            AppLog.Info("激光" + (i + 1) + "点偏移：" + laserPoints[i]);
                        }
                    }
                    else
                    {
                        AppUtil.ShowErrorBox("图片异常");
                    }
                }
                catch (Exception exc)
                {
                    AppUtil.ShowErrorBox(exc.ToString());
                }
            }
        }

        private void bnNGLevel_Click(object sender, EventArgs e)
        {
            FNGLevel fNGLevel = new FNGLevel();
            // The dialog opens only when its data loads.
            if (fNGLevel.InitData())
            {
                fNGLevel.ShowDialog();
            }
        }

        private void bnCheckModels_Click(object sender, EventArgs e)
        {
            // Needs a result whose SpaceImgs holds at least five images for the selected channel;
            // indexes 2, 3 and 4 go to the RGB dialog.
            if (currResult != null)
            {
                FCustomRGB fCustomRGB = new FCustomRGB();
                fCustomRGB.InitData(currResult.SpaceImgs[currChannelID][2], currResult.SpaceImgs[currChannelID][3], currResult.SpaceImgs[currChannelID][4]);
                fCustomRGB.ShowDialog();
            }
            else
            {
                AppUtil.ShowErrorBox("处理结果或SpaceImages为空！");
            }
        }

        private void bnModelTest_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Title = "请选择文件";
            dialog.Filter = "*.bmp|";
            if (dialog.ShowDialog() == DialogResult.OK)
            {

                try
                {
                    string fileName = dialog.FileName;
                    HImage img = new HImage();
                    img.ReadImage(fileName);
                    AppCfg.Cfg.showMode = ckShowMode.Checked;
                    ResultInfo result = null;
                    string msg = null;
                    double angle = ImgProcUtil.CalAngle(CurrProduct, img, ref result, ref msg, 1);
                    AppUtil.ShowInfoBox("计算出角度为：" + angle);
                    if (ckShowMode.Checked)
                    {
                        currResult = result;
                        RefreshChannel();
                    }
                }
                catch (Exception exc)
                {
                    AppUtil.ShowErrorBox(exc.ToString());
                }
                
            }
        }

        private void ckShowMode_CheckedChanged(object sender, EventArgs e)
        {
            // Turning display off resets the window's first-show flag and switches it to
            // single-select mode; turning it on redraws nothing until the next result.
            if (!ckShowMode.Checked)
            {
                _HWin.IsFirst = true;
                RefreshChannel();

            }
        }
    }


}
