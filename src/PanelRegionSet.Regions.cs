/*
 * Edits the inspection regions of the selected channel at the current product position. InitRegion
 * lists that channel's chip regions and then its ordinary regions in tvRegions, loading each
 * enabled one from its .tif file, so node i lines up with SavedRegions[i] and RegionChecks[i]. The
 * working region set is SegRegions: drawing, freehand, painting, add and subtract handlers change
 * it, and CheckChange and bnProcSeleRegion pass its checked pieces through ProcRegion into
 * NewSegRegions, which bnAddPreRegion then adopts. Areas, Rows and Cols hold one area-center entry
 * per piece and drive the tvProcRegions list, so they are refreshed wherever the region they
 * describe changes. bnSaveRegion unions the checked pieces and writes them to the file of the node
 * selected in tvRegions, first trying a shape-model match when that node is a chip region.
 */
using HalconDotNet;
using Brivono.Algorithm.Comm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Brivono.Algorithm.SolidWelding.UI
{
    public partial class PanelRegionSet : UserControl
    {
        /// <summary>
        /// Rebuilds the region tree and its parallel lists from scratch each call, so stale nodes
        /// or file contents never survive a channel or position change.
        /// </summary>
        private void InitRegion()
        {
            // BeginUpdate holds back repainting until EndUpdate, so every exit path, including the
            // early return for channel -1, must call EndUpdate.
            this.tvRegions.BeginUpdate();
            SavedRegions = new List<HRegion>();
            tvRegions.Nodes.Clear();
            RegionChecks = new List<bool>();
            if (CurrProduct != null)
            {
                // A channel ID of -1 means no channel tab is selected, so the tree is left empty.
                if (currChannelID == -1)
                {
                    this.tvRegions.EndUpdate();
                    return;
                }
                List<RegionInfo> regions = CurrProduct.GetPos(CurPos).MulRegions[currChannelID];
                List<ChipRegionInfo> chipRegions = CurrProduct.GetPos(CurPos).MulChipRegions[currChannelID];
                // Relative folder of the position, for example product id 3 at position 2 gives
                // "3/Pos2/".
                string cpath = CurrProduct.id.ToString() + "/Pos" + CurPos.ToString() + "/";
                // ChipCount is clamped to the number of chip entries so chipRegions[i] stays in
                // range; for example ChipCount 4 with 3 entries lists 3 chip nodes.
                // chipRegionCount is also the boundary the save and read handlers use to tell chip
                // nodes from ordinary ones.
                chipRegionCount = CurrProduct.GetPos(CurPos).ChipCount;
                if (chipRegions.Count < chipRegionCount)
                {
                    chipRegionCount = chipRegions.Count;
                }
                for (int i = 0; i < chipRegionCount; i++)
                {
                    string name = "芯片区域" + chipRegions[i].id.ToString();
                    if (chipRegions[i].enabled)
                    {
                        // File name comes from channel and chip id, for example channel 0 and id 2
                        // give chip_region_0_2.tif.
                        string filename = "chip_region_" + currChannelID.ToString() + "_" + chipRegions[i].id.ToString() + ".tif";
                        if (System.IO.File.Exists(cpath + filename))
                        {
                            HRegion hRegion = new HRegion();
                            hRegion.ReadRegion(cpath + filename);
                            SavedRegions.Add(hRegion);
                            name += $"({hRegion.Area})";
                        }
                        else
                        {
                            // A null entry keeps SavedRegions aligned with the node index even
                            // when the region file is absent or the region is disabled.
                            SavedRegions.Add(null);
                            name += "(文件缺失)";
                        }
                    }
                    else
                    {
                        SavedRegions.Add(null);
                        name += "(关闭)";
                    }
                    tvRegions.Nodes.Add(name);
                    RegionChecks.Add(false);
                }
                // Ordinary regions come after the chip regions, so node index i at or above
                // chipRegionCount maps to regions[i - chipRegionCount].
                for (int i = 0; i < regions.Count; i++)
                {
                    string name = "区域" + regions[i].id.ToString() + "-" + regions[i].DefectName;
                    if (regions[i].enabled)
                    {
                        string filename = "region_" + currChannelID.ToString() + "_" + regions[i].id.ToString() + ".tif";
                        if (System.IO.File.Exists(cpath + filename))
                        {
                            HRegion hRegion = new HRegion();
                            hRegion.ReadRegion(cpath + filename);
                            SavedRegions.Add(hRegion);
                            name += $"({hRegion.Area})";
                        }
                        else
                        {
                            SavedRegions.Add(null);
                            name += "(文件缺失)";
                        }
                    }
                    else
                    {
                        SavedRegions.Add(null);
                        name += "(关闭)";
                    }
                    tvRegions.Nodes.Add(name);
                    RegionChecks.Add(false);
                }
                // Restores this channel's previous selection only when the stored index exists in
                // both the ID list and the rebuilt tree; setting SelectedNode raises AfterSelect,
                // which redraws through ShowMatchRegion.
                if (currRegionIDs != null && currRegionIDs.Count > currChannelID && tvRegions.Nodes.Count > currRegionIDs[currChannelID])
                {
                    tvRegions.SelectedNode = tvRegions.Nodes[currRegionIDs[currChannelID]];
                }
                // Shows the model row, column and angle stored for this channel at this position.
                txtRow.DoubleValue = CurrProduct.GetPos(CurPos).RegionModelRows[currChannelID];
                txtCol.DoubleValue = CurrProduct.GetPos(CurPos).RegionModelCols[currChannelID];
                txtAngle.DoubleValue = CurrProduct.GetPos(CurPos).RegionModelAngles[currChannelID];
            }
            tvRegions.EndUpdate();
        }

        /// <summary>
        /// The tab index becomes the channel ID. Tag acts as a first-load flag: the first event
        /// only sets it to 1 and later events refresh the channel, so the cast needs Tag to hold a
        /// boxed int before the first event.
        /// </summary>
        private void tabChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabChannels.TabPages.Count >= 0) currChannelID = tabChannels.SelectedIndex;
            //防止首次加载出现两次显示，因此标志位加以确定
            if ((int)this.tabChannels.Tag == 1)
            {
                RefreshChannel();
            }
            else
            {
                this.tabChannels.Tag = 1;
            }
        }

        /// <summary>
        /// After confirmation, copies the channel's template image small_&lt;letter&gt;.bmp over
        /// smallregion_&lt;letter&gt;.bmp in the position folder, reloads the product and shows the
        /// image; without the template it only reports an error.
        /// </summary>
        private void bnImport_Click(object sender, EventArgs e)
        {

            ASCIIEncoding ascii = new ASCIIEncoding();
            // The channel index becomes a letter by offset from 'a': channel 0 gives "a", channel
            // 2 gives "c".
            byte[] byteArray = new byte[] { (byte)('a' + currChannelID) };
            var cha = ascii.GetString(byteArray);
            var filename = (CurrProduct.id.ToString() + "/Pos" + CurPos.ToString() + "/smallregion_" + cha + ".bmp");
            if (!AppUtil.ShowAskBox("导入模板图片会覆盖当前制作区域图片，确定要替换吗？"))
                return;
            string path = CurrProduct.id.ToString() + "/Pos" + CurPos.ToString() + "/small_" + cha + ".bmp";
            if (System.IO.File.Exists(path))
            { 
                HImage hImage = new HImage();
                hImage.ReadImage(path);
                hImage.WriteImage("bmp", 0, filename);
                // InitProduct runs before SetHImage, so the window ends up showing the imported
                // image.
                InitProduct();
                _HWin.SetHImage(hImage, false, false);
                return;
            }
            AppUtil.ShowErrorBox("模板图片不存在，请先设置模板！");
        }

        private void tvRegions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowMatchRegion();
        }

        /// <summary>
        /// Appends a new RegionInfo to the current channel, saves the configuration and rebuilds
        /// the tree.
        /// </summary>
        private void bnAddRegion_Click(object sender, EventArgs e)
        {
            ProductInfo cpr = CurrProduct;
            if (!AppUtil.ShowAskBox("当前通道已有" + cpr.GetPos(CurPos).MulRegions[currChannelID].Count.ToString() + "个区域，确定要再添加一个吗？"))
                return;
            RegionInfo regionInfo = null;
            // The template is the channel's first region, otherwise the first region of any other
            // channel that has one, otherwise a default RegionInfo; the XML deep copy keeps the
            // new entry from sharing objects with its template.
            if (cpr.GetPos(CurPos).MulRegions[currChannelID].Count > 0)
            {
                regionInfo = DeepCopyHelper.DeepCopyWithXmlSerializer(cpr.GetPos(CurPos).MulRegions[currChannelID][0]);
            }
            else
            {
                for (int j = 0; j < cpr.GetPos(CurPos).MulRegions.Count; j++)
                {
                    if (cpr.GetPos(CurPos).MulRegions[j].Count > 0)
                    {
                        regionInfo = DeepCopyHelper.DeepCopyWithXmlSerializer(cpr.GetPos(CurPos).MulRegions[j][0]);
                        break;
                    }

                }
                if (regionInfo == null)
                {
                    regionInfo = new RegionInfo();
                }
            }
            // The id follows the count before Add: a channel with 3 regions gets id 4.
            int newid = cpr.GetPos(CurPos).MulRegions[currChannelID].Count + 1;
            AppUtil.ShowInfoBox("新增区域id为：" + newid.ToString());
            regionInfo.id = newid;
            // The new region and both its defects start disabled, so InitRegion lists it as
            // closed; the defect channel fields are one-based, so channel 0 stores 1.
            regionInfo.enabled = false;
            regionInfo.HeiDianDefect.enabled = false;
            regionInfo.HeiDianDefect.imgchannel = currChannelID + 1;
            regionInfo.HeiDianDefect.modelChannel = currChannelID + 1;
            regionInfo.HeiXianDefect.enabled = false;
            regionInfo.HeiXianDefect.imgchannel = currChannelID + 1;
            regionInfo.HeiXianDefect.modelChannel = currChannelID + 1;
            cpr.GetPos(CurPos).MulRegions[currChannelID].Add(regionInfo);
            // When SaveCfg returns false the method stops here, and the region stays in the
            // in-memory list while the tree is not rebuilt.
            if (!AppCfg.Instance.SaveCfg(false, false))
                return;
            AppUtil.ShowInfoBox("参数保存成功！");
            BLL.CWP.Init(CurrProduct, true, false);
            InitRegion();
        }

        private void bnRefresh_Click(object sender, EventArgs e)
        {
            InitRegion();
        }
        /// <summary>
        /// Collects the checked pieces of SegRegions, shows them over the full set, and enables
        /// processing and saving only when at least one non-empty piece is checked.
        /// </summary>
        private void CheckChange()
        {
            var procRegion = new HRegion();
            procRegion.GenEmptyRegion();
            for (int i = 0; i < tvProcRegions.Nodes.Count; i++)
            {
                // Node i maps to SegRegions object i + 1 because HALCON object indices start at 1;
                // the CountObj guard skips nodes that have no matching object.
                if (tvProcRegions.Nodes[i].Checked && SegRegions.CountObj() > i)
                {
                    procRegion = procRegion.ConcatObj(SegRegions.SelectObj(i + 1));
                }
            }
            // The area range 1 to 99999999 drops empty regions, so checking only empty pieces
            // counts as no selection.
            procRegion = procRegion.SelectShape("area", "and", 1, 99999999);
            // SegRegions is drawn first, then the selection on top; ProcSubRegion is overlaid in
            // magenta after each redraw and SetColored(12) puts the window back into 12-colour
            // cycling.
            _HWin.DispObj(SegRegions, true, false, false);
            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }
            if (procRegion.CountObj() > 0)
            {
                // PreRegion gets its own copy, which bnProcSeleRegion later processes.
                PreRegion = procRegion.Clone();
                bnProcSeleRegion.Enabled = true;
                _HWin.DispObj(procRegion, false, true, false);
                if (ProcSubRegion != null)
                {
                    _HWin.SetColor("magenta");
                    this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                    _HWin.HWin.HalconWindow.SetColored(12);
                }
                bnSaveRegion.Enabled = true;

            }
            else
            {
                bnProcSeleRegion.Enabled = false;
                bnSaveRegion.Enabled = false;
            }

        }

        /// <summary>
        /// Runs ProcRegion on a copy of PreRegion and stores the result in NewSegRegions with its
        /// area-center tuples; SegRegions stays unchanged until bnAddPreRegion adopts the result.
        /// </summary>
        private void bnProcSeleRegion_Click(object sender, EventArgs e)
        {
            if (PreRegion != null)
            {
                NewSegRegions = PreRegion.Clone();
                ProcRegion(ref NewSegRegions);
                Areas = NewSegRegions.AreaCenter(out Rows, out Cols);
                // bnAddPreRegion is enabled only when processing left at least one piece.
                if (Areas.TupleLength() > 0)
                {
                    bnAddPreRegion.Enabled = true;
                    _HWin.DispObj(NewSegRegions, true, false, false);
                    if (ProcSubRegion != null)
                    {
                        _HWin.SetColor("magenta");
                        this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                        _HWin.HWin.HalconWindow.SetColored(12);
                    }
                }
            }
        }
        /// <summary>
        /// Applies up to four optional steps in a fixed order (smoothing, filling, dilation,
        /// erosion), each working on the previous step's output, then splits the result into
        /// non-empty connected components.
        /// </summary>
        private void ProcRegion(ref HRegion region)
        {
            if (ckSmooth.Checked)
            {
                // Closing then opening with the same radius closes small gaps and then removes
                // small protrusions; the reverse option keeps only the original minus the smoothed
                // region.
                var reg = region.ClosingCircle(txtSmooth.DoubleValue).OpeningCircle(txtSmooth.DoubleValue);
                if (ckSMReverse.Checked)
                {
                    region = region.Difference(reg);
                }
                else
                {
                    region = reg;
                }
            }
            // Full filling takes precedence over area filling; FillUpShape fills only holes whose
            // area lies between 1 and txtFill.
            if (ckFill.Checked)
            {
                var reg = region.FillUp();
                if (ckFillReverse.Checked)
                {
                    // The reverse option yields just the holes, the filled region minus the
                    // original.
                    region = reg.Difference(region);
                }
                else
                {
                    region = reg;
                }
            }
            else if (ckFillArea.Checked)
            {
                region = region.FillUpShape("area", 1, txtFill.DoubleValue);
            }
            if (ckDila.Checked)
            {
                // Dilates with a rectangle whose width and height are both txtDila; the reverse
                // option keeps only the added border.
                var reg = region.DilationRectangle1(txtDila.IntValue, txtDila.IntValue);
                if (ckDilaReverse.Checked)
                {
                    region = reg.Difference(region);
                }
                else
                {
                    region = reg;
                }
            }
            if (ckEroOuter.Checked)
            {
                // filled has no holes and outer is filled minus the region, its holes; erosion
                // shrinks the filled outline by txtEroOuter.
                HRegion filled = region.FillUp();
                HRegion erosion = filled.ErosionCircle(txtEroOuter.DoubleValue);
                HRegion outer = filled.Difference(region);
                if (ckEroReverse.Checked)
                {
                    // The reverse option keeps the band of width txtEroOuter along the outer
                    // border of the filled region.
                    region = filled.Difference(erosion);
                }
                else
                {
                    if (ckEroInner.Checked)
                    {
                        // With the inner option, the holes grown by txtEroInner are cut from the
                        // eroded region, widening each hole's margin.
                        HRegion inner = outer.DilationCircle(txtEroInner.DoubleValue);
                        region = erosion.Difference(inner);
                    }
                    else
                    {
                        region = erosion.Difference(outer);
                    }
                }
            }
            else
            {
                // Without outer erosion the inner option still cuts the grown holes from the
                // filled region; with neither option the region is left as it is.
                HRegion filled = region.FillUp();
                HRegion outer = filled.Difference(region);
                if (ckEroInner.Checked)
                {
                    HRegion inner = outer.DilationCircle(txtEroInner.DoubleValue);
                    region = filled.Difference(inner);
                }
            }
            // Connection splits the result into components and the area filter removes empty ones.
            region = region.Connection();
            region = region.SelectShape("area", "and", 1, 999999999);
        }

        /// <summary>
        /// Adopts the processed result as SegRegions and lists one node per piece as "row,col,area"
        /// truncated to integers, for example row 120.6 is shown as 120; it relies on the tuples
        /// set by the last bnProcSeleRegion.
        /// </summary>
        private void bnAddPreRegion_Click(object sender, EventArgs e)
        {
            SegRegions = NewSegRegions.Clone();
            tvProcRegions.Nodes.Clear();
            Checks.Clear();
            // The loop counts from 1 and reads tuple element i - 1, so it covers every piece once.
            for (int i = 1; i <= Rows.TupleLength(); i++)
            {
                var r = (int)Rows[i - 1].D;
                var c = (int)Cols[i - 1].D;
                var a = (int)Areas[i - 1].D;
                tvProcRegions.Nodes.Add(r.ToString() + "," + c.ToString() + "," + a.ToString());
                Checks.Add(false);
            }
        }

        /// <summary>
        /// Lists the current tuples without replacing SegRegions; bnRead and bnAnyRegion set
        /// SegRegions and these tuples themselves.
        /// </summary>
        private void bnAddProcRegions_Click(object sender, EventArgs e)
        {
            tvProcRegions.Nodes.Clear();
            Checks.Clear();
            for (int i = 1; i <= Rows.TupleLength(); i++)
            {
                var r = (int)Rows[i - 1].D;
                var c = (int)Cols[i - 1].D;
                var a = (int)Areas[i - 1].D;
                tvProcRegions.Nodes.Add(r.ToString() + "," + c.ToString() + "," + a.ToString());
                Checks.Add(false);
            }
        }

        /// <summary>
        /// Saves the checked pieces as the region file of the node selected in tvRegions, refusing
        /// when no node is selected.
        /// </summary>
        private void bnSaveRegion_Click(object sender, EventArgs e)
        {
            if (tvRegions.SelectedNode == null)
            {
                AppUtil.ShowErrorTip("未选择区域节点！");
                return;
            }

            var pr = CurrProduct;
            var filename = "";
            var id = 0;
            // The folder uses the position combo index plus one, so index 0 gives "Pos1".
            var cpath = CurrProduct.id.ToString() + "/Pos" + (cbPos.SelectedIndex + 1).ToString() + "/";
            HRegion selObj = new HRegion();
            selObj.GenEmptyRegion();
            for (int i = 0; i < tvProcRegions.Nodes.Count; i++)
            {
                if (tvProcRegions.Nodes[i].Checked && SegRegions.CountObj() > i)
                {
                    selObj = selObj.ConcatObj(SegRegions.SelectObj(i + 1));
                }
            }
            selObj = selObj.SelectShape("area", "and", 1, 99999999);
            _HWin.DispObj(SegRegions, true, false, false);
            // Nodes below chipRegionCount are chip regions; others map to regions[index -
            // chipRegionCount], so with 2 chip regions node 3 is regions[1].
            if (tvRegions.SelectedNode.Index < chipRegionCount)
            {
                //保存当前模板匹配结果为原点
                id = pr.GetPos(CurPos).MulChipRegions[currChannelID][tvRegions.SelectedNode.Index].id;
                filename = "chip_region_" + currChannelID.ToString() + "_" + id.ToString() + ".tif";

                ASCIIEncoding ascii = new ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)('a' + currChannelID) };
                var cha = ascii.GetString(byteArray);
                // The chip's shape model is named by channel letter and node index, for example
                // channel 1 and node 0 give small_b_Chip_0.shm.
                var smallRegionFilename = "small_" + cha + "_Chip_" + tvRegions.SelectedNode.Index.ToString() + ".shm";
                var chipMatchSuccess = false;
                HShapeModel chipModel = new HShapeModel();
                if (System.IO.File.Exists(cpath + smallRegionFilename))
                {
                    chipModel.ReadShapeModel(cpath + smallRegionFilename);
                    HTuple row, column, angle, scale;
                    MatchInfo matchInfo = CurrProduct.GetPos(CurPos).ChipMatchs[currChannelID];
                    // Match settings come from the channel's ChipMatchs entry: angles are
                    // converted from degrees to radians, minScore is a percentage (70 becomes
                    // 0.7), and one match is requested, searched only inside the union of the
                    // selected pieces.
                    chipModel.SetShapeModelParam("min_contrast", matchInfo.contrast);
                    if (SpaceImages[cbSpace.SelectedIndex] != null)
                    {
                        HImage findImage = SpaceImages[cbSpace.SelectedIndex].ReduceDomain(selObj.Union1());
                        findImage.FindShapeModel(chipModel, new HTuple(matchInfo.angleStart).TupleRad(), new HTuple(matchInfo.angleEnd).TupleRad(), matchInfo.minScore / 100.0, 1,
                            matchInfo.overLap, "least_squares_very_high", matchInfo.numLevels, matchInfo.greediness, out row, out column, out angle, out scale);
                        // On a hit the chip's model row, column and angle are updated in memory
                        // only, and the model contours are moved from the origin to the found pose
                        // and drawn for a visual check.
                        if (row.TupleLength() > 0)
                        {
                            pr.GetPos(CurPos).MulChipRegions[currChannelID][tvRegions.SelectedNode.Index].ModelRow = row[0];
                            pr.GetPos(CurPos).MulChipRegions[currChannelID][tvRegions.SelectedNode.Index].ModelCol = column[0];
                            pr.GetPos(CurPos).MulChipRegions[currChannelID][tvRegions.SelectedNode.Index].ModelAngle = angle[0];
                            chipMatchSuccess = true;
                            var hxld = chipModel.GetShapeModelContours(1);
                            HHomMat2D hom = new HHomMat2D();
                            hom.VectorAngleToRigid(0, 0, 0, row[0], column[0], angle[0]);
                            hxld = hom.AffineTransContourXld(hxld);
                            _HWin.HWin.HalconWindow.DispObj(hxld);
                        }
                    }
                }
                // A failed match only reports it; the region file is still written below.
                if (!chipMatchSuccess)
                {
                    AppUtil.ShowInfoBox("芯片区域匹配未成功，请确认！");
                }
                else
                {
                    AppUtil.ShowInfoBox("芯片区域匹配成功，请保存参数！");
                }
            }
            else
            {
                id = pr.GetPos(CurPos).MulRegions[currChannelID][tvRegions.SelectedNode.Index - chipRegionCount].id;
                filename = "region_" + currChannelID.ToString() + "_" + id.ToString() + ".tif";
            }
            // Declining the overwrite prompt returns before anything is written.
            if (System.IO.File.Exists(cpath + filename))
            {
                if (!AppUtil.ShowAskBox("区域已存在，是否覆盖？"))
                    return;
            }
            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }
            // Nothing is written when no non-empty piece is checked.
            if (selObj.CountObj() > 0)
            {
                // The pieces are merged into one region before writing, and the separate selection
                // is disposed.
                var selObjs = selObj.Union1();
                selObj?.Dispose();
                // The change option replaces the shape with an axis-aligned rectangle centred on
                // the centroid: centre (100,200) with lengths 40 and 60 gives rows 80 to 120 and
                // columns 170 to 230.
                if (ckChangeRegion.Checked)
                {
                    var cRegion = new HRegion();
                    selObjs.AreaCenter(out double row, out double col);
                    cRegion.GenRectangle1(row - txtLength1.DoubleValue / 2, col - txtLength2.DoubleValue / 2, row + txtLength1.DoubleValue / 2, col + txtLength2.DoubleValue / 2);
                    selObj = cRegion;
                }
                else
                {
                    selObj = selObjs;
                }
                selObj.WriteRegion(cpath + filename);
                AppUtil.ShowInfoBox("区域保存成功！");
                // Rebuilds the tree so the node shows the new area.
                InitRegion();
            }
        }

        /// <summary>
        /// Passes the radius to the window, turns on its reducing mode and turns off panning; the
        /// button stays disabled after this handler.
        /// </summary>
        private void bnReduce_Click(object sender, EventArgs e)
        {
            bnReduce.Enabled = false;
            _HWin.ReduceRadius = txtReduceCircleRadius.DoubleValue;
            _HWin.IsReducing = true;
            _HWin.CanMove = false;
            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }
        }

        /// <summary>
        /// Turns on window painting with the chosen radius and makes sure SegRegions exists as an
        /// empty region so later handlers do not find null.
        /// </summary>
        private void bnPaint_Click(object sender, EventArgs e)
        {
            bnPaint.Enabled = false;
            _HWin.CanPaint = true;
            _HWin.PaintRadius = txtPaintRadius.DoubleValue;
            if (SegRegions == null)
            {
                SegRegions = new HRegion();
                SegRegions.GenEmptyRegion();
            }
            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }
        }

        /// <summary>
        /// Loads the selected region's file into SegRegions, numbering files by list position: with
        /// 2 chip regions, index 0 reads chip_region_&lt;channel&gt;_1.tif and index 3 reads
        /// region_&lt;channel&gt;_2.tif.
        /// </summary>
        private void bnRead_Click(object sender, EventArgs e)
        {
            string filename = "";
            if (currRegionIDs[currChannelID] < chipRegionCount)
            {
                filename = CurrProduct.id.ToString() + "/Pos" + CurPos.ToString() + "/chip_region_" + currChannelID.ToString() + "_" + (currRegionIDs[currChannelID] + 1).ToString() + ".tif";
            }
            else
            {
                filename = CurrProduct.id.ToString() + "/Pos" + CurPos.ToString() + "/region_" + currChannelID.ToString() + "_" + (currRegionIDs[currChannelID] + 1 - chipRegionCount).ToString() + ".tif";
            }
            if (System.IO.File.Exists(filename))
            {
                SegRegions = new HRegion();
                SegRegions.ReadRegion(filename);
                _HWin.DispObj(SegRegions, true, false, true);
                if (ProcSubRegion != null)
                {
                    _HWin.SetColor("magenta");
                    this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                    _HWin.HWin.HalconWindow.SetColored(12);
                }

                AppUtil.ShowInfoBox("读取当前区域成功，可在此基础上继续修改");
                // Refreshes the area-center tuples so bnAddProcRegions can list the loaded pieces.
                Areas = SegRegions.AreaCenter(out Rows, out Cols);
                bnAddProcRegions.Enabled = true;
            }
            else
            {
                AppUtil.ShowErrorBox("区域文件不存在，请先用其他方式保存");
            }
        }
        /// <summary>
        /// Lets the user draw freehand regions one after another; the loop ends when DrawRegion
        /// returns null or the user declines another, and the result is split into pieces kept only
        /// within the txtAreaDown to txtAreaUp area bounds.
        /// </summary>
        private void bnAnyRegion_Click(object sender, EventArgs e)
        {
            bnAnyRegion.Enabled = false;
            _HWin.HWin.Cursor = Cursors.Cross;
            _HWin.CanMove = false;
            HRegion tmpRegion = new HRegion();
            tmpRegion.GenEmptyRegion();
            while (true)
            {
                HRegion selObj = _HWin.HWin.HalconWindow.DrawRegion();
                if (selObj != null)
                {
                    tmpRegion = tmpRegion.ConcatObj(selObj);
                    // Splitting after each addition shows the drawn shapes as separate pieces
                    // while drawing continues.
                    tmpRegion = tmpRegion.Connection();
                    _HWin.DispObj(tmpRegion, true, false, false);
                    if (ProcSubRegion != null)
                    {
                        _HWin.SetColor("magenta");
                        this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                        _HWin.HWin.HalconWindow.SetColored(12);
                    }
                }
                else
                {
                    break;
                }
                if (!AppUtil.ShowAskBox("是否需要再画一个区域？"))
                {
                    break;
                }
            }
            if (tmpRegion.CountObj() > 0)
            {
                SegRegions = tmpRegion.Connection();
                SegRegions = SegRegions.SelectShape("area", "and", txtAreaDown.Value, txtAreaUp.Value);
                Areas = SegRegions.AreaCenter(out Rows, out Cols);
                bnAddProcRegions.Enabled = true;
            }
            // Panning, cursor and button are restored after the loop, whatever ended it.
            _HWin.CanMove = true;
            _HWin.HWin.Cursor = Cursors.Default;
            bnAnyRegion.Enabled = true;
        }

        /// <summary>
        /// Sets the window's magic flag and a hand cursor on the panel; the button stays disabled
        /// after this handler.
        /// </summary>
        private void bnMagic_Click(object sender, EventArgs e)
        {
            _HWin.IsMagic = true;
            Cursor = System.Windows.Forms.Cursors.Hand;
            bnMagic.Enabled = false;
        }
        /// <summary>
        /// Clones the drawn ROI into addsubRegion before disposing it, so addsubRegion stays usable
        /// after Dispose, and clears the window's DrawROI.
        /// </summary>
        private void OnDrawMouseUp(HRegion drawROI)
        {
            addsubRegion = drawROI.Clone();
            _HWin.DispObj(addsubRegion, false, false, true);
            drawROI.Dispose();
            _HWin.DrawROI = null;
        }

        /// <summary>
        /// Draws one shape of the chosen kind into addsubRegion for later use by bnAdd and bnSub.
        /// </summary>
        private void bnDrawRegion_Click(object sender, EventArgs e)
        {
            bnDrawRegion.Enabled = false;
            _HWin.HWin.Cursor = Cursors.Cross;
            _HWin.CanMove = false;
            // Drawing errors are swallowed; panning, cursor and button are reset after the try
            // either way.
            try
            {
                this._HWin.HWin.HalconWindow.SetColor("yellow");
                if (rdRect.Checked)
                {
                    _HWin.HWin.HalconWindow.DrawRectangle1(out double row1, out double column1, out double row2, out double column2);
                    addsubRegion = new HRegion();
                    addsubRegion.GenEmptyRegion();
                    // The top-left corner is moved in by one pixel: dragging from (10,20) to
                    // (50,60) gives rows 11 to 50 and columns 21 to 60.
                    addsubRegion.GenRectangle1(row1 + 1, column1 + 1, row2, column2);
                }
                else if (rdCircle.Checked)
                {
                    _HWin.HWin.HalconWindow.DrawCircle(out double row, out double column, out double r);
                    addsubRegion = new HRegion();
                    addsubRegion.GenEmptyRegion();
                    addsubRegion.GenCircle(row, column, r);
                }
                else if (rdLine.Checked)
                {
                    _HWin.HWin.HalconWindow.DrawLine(out double row1, out double column1, out double row2, out double column2);
                    addsubRegion = new HRegion();
                    addsubRegion.GenEmptyRegion();
                    addsubRegion.GenRegionLine(row1, column1, row2, column2);
                }
                else if (rdRect2.Checked)
                {
                    _HWin.HWin.HalconWindow.DrawRectangle2(out double row1, out double column1, out double angle1, out double length1, out double length2);
                    addsubRegion = new HRegion();
                    addsubRegion.GenEmptyRegion();
                    addsubRegion.GenRectangle2(row1, column1, angle1, length1, length2);
                }
                _HWin.DispObj(addsubRegion, false, false, false);
                if (ProcSubRegion != null)
                {
                    _HWin.SetColor("magenta");
                    this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                    _HWin.HWin.HalconWindow.SetColored(12);
                }
                _HWin.HWin.HalconWindow.SetColored(12);
            }
            catch (Exception)
            {
            }
            _HWin.CanMove = true;
            _HWin.HWin.Cursor = Cursors.Default;
            bnDrawRegion.Enabled = true;
        }

        /// <summary>
        /// Merges the drawn shape into SegRegions, then splits it into pieces again, so a shape
        /// bridging two pieces joins them into one; tvProcRegions is rebuilt only by
        /// bnAddProcRegions.
        /// </summary>
        private void bnAdd_Click(object sender, EventArgs e)
        {
            if (addsubRegion == null)
            {
                AppUtil.ShowErrorTip("所画区域为空，不可添加");
                return;
            }
            if (SegRegions == null)
            {
                AppUtil.ShowErrorTip("更改区域为空，不可添加");
                return;
            }
            SegRegions = SegRegions.Union2(addsubRegion).Union1().Connection();
            // The tuples are refreshed so the next listing matches the changed pieces.
            Areas = SegRegions.AreaCenter(out Rows, out Cols);
            _HWin.DispObj(SegRegions, true, false, true);
            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }
            AppUtil.ShowSuccessTip("添加成功!");
        }

        /// <summary>
        /// Cuts the drawn shape out of SegRegions and splits again, so a cut across a piece can
        /// turn it into two pieces.
        /// </summary>
        private void bnSub_Click(object sender, EventArgs e)
        {
            if (addsubRegion == null)
            {
                AppUtil.ShowErrorTip("所画区域为空，不可扣除");
                return;
            }
            if (SegRegions == null)
            {
                AppUtil.ShowErrorTip("更改区域为空，不可扣除");
                return;
            }
            SegRegions = SegRegions.Difference(addsubRegion).Union1().Connection();
            Areas = SegRegions.AreaCenter(out Rows, out Cols);
            _HWin.DispObj(SegRegions, true, false, true);
            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                this._HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }
            AppUtil.ShowSuccessTip("扣除成功!");
        }
    }
}
