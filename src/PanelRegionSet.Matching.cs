/*
 * Handlers for a region-setup panel that find a channel's template pose, check region files, show
 * saved regions, rebuild the color-space images and save laser regions with HALCON.
 * bnCalCenter_Click searches one image from SpaceImages with either the fine shape model or the
 * rough NCC model, picked by AppCfg.Cfg.onlyRough. It writes the found row, column and angle to
 * the text boxes and draws the stored model contour at that pose. RefreshChannel rebuilds
 * SpaceImages from the current channel's crop image, and other handlers index that list through
 * cbSpace or the stored match settings. CurrProduct, CurPos, currChannelID, SavedRegions,
 * SegRegions, ProcSubRegion and the _HWin display are shared by all the handlers.
 */
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding;
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Brivono.Algorithm.SolidWelding.UI
{
    public partial class PanelRegionSet : UserControl
    {
        /// <summary>
        /// Fills the row, column and angle boxes with the template pose for the current channel.
        /// One match is requested, so on success Rows holds a single value and the casts to double
        /// further down read that value.
        /// </summary>
        private void bnCalCenter_Click(object sender, EventArgs e)
        {
            try
            {
                // The tuples start empty, so a missing model file also fails the length check
                // below and shows the failure tip after the error box.
                HTuple Rows = new HTuple();
                HTuple Cols = new HTuple();
                HTuple angle = new HTuple();
                HTuple score = new HTuple();

                if (AppCfg.Cfg.onlyRough == false)
                {
                    HShapeModel modelData = new HShapeModel();

                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    // 97 is ASCII 'a', so channel 0 gives "a" and channel 1 gives "b". This letter
                    // is the suffix of the per-channel model and bitmap files.
                    byte[] ii = new byte[] { (byte)(97 + currChannelID) };
                    string channelName = asciiEncoding.GetString(ii);//convert the byte to string
                    // The position comes from the zero-based combo index plus one, e.g. index 0
                    // and channel 1 give id/Pos1/small_b.shm.
                    string filePath = CurrProduct.id + "/Pos" + (cbPos.SelectedIndex + 1).ToString() + "/" + "small_" + channelName + ".shm";
                    if (File.Exists(filePath))
                    {
                        var m = CurrProduct.GetPos(CurPos).FineMatchs[currChannelID];
                        modelData.ReadShapeModel(filePath);
                        // The stored fine-match contrast replaces the min_contrast read from the
                        // model file before searching.
                        modelData.SetShapeModelParam("min_contrast", m.contrast);
                        // imgspace indexes the list built by RefreshChannel, which has eight
                        // entries for a three-channel crop and only one otherwise.
                        HImage image = SpaceImages[m.imgspace];
                        // Stored angles are degrees and are converted to radians. minScore is a
                        // percentage, e.g. 70 becomes 0.7.
                        image.FindShapeModel(modelData, new HTuple(m.angleStart).TupleRad(),
                        new HTuple(m.angleEnd).TupleRad(), m.minScore / 100.0, 1, m.overLap, "least_squares_very_high",
                         m.numLevels, m.greediness, out Rows, out Cols, out angle, out score);
                    }
                    else
                    {
                        AppUtil.ShowErrorBox("模板文件不存在，请完善第二步骤！");
                    }
                }
                else
                {
                    HNCCModel modelData = new HNCCModel();
                    string filePath = CurrProduct.id + "/Pos" + (cbPos.SelectedIndex + 1).ToString() + "/" + "smallrough.shm";
                    if (File.Exists(filePath))
                    {
                        var m = CurrProduct.GetPos(CurPos).RoughMatch;
                        modelData.ReadNccModel(filePath);
                        modelData.SetNccModelParam("min_contrast", m.contrast);
                        // The rough model is searched in a reduced image. For example, ResizeRate
                        // 4 zooms by 0.25 in both directions.
                        HImage image = SpaceImages[m.imgspace].ZoomImageFactor(1.0 / CurrProduct.GetPos(CurPos).ResizeRate, 1.0 / CurrProduct.GetPos(CurPos).ResizeRate, "constant");
                        // A multi-channel image is turned to gray before the NCC search.
                        if (image.CountChannels() > 1)
                        {
                            image = image.Rgb1ToGray();
                        }
                        image.FindNccModel(modelData, new HTuple(m.angleStart).TupleRad(),
                        new HTuple(m.angleEnd).TupleRad(), m.minScore / 100.0, 1, m.overLap, "true",
                         0, out Rows, out Cols, out angle, out score);
                        // The reduced-image coordinates are scaled back to full size, e.g. row 120
                        // at rate 4 becomes 480. The angle needs no scaling.
                        Rows = Rows * CurrProduct.GetPos(CurPos).ResizeRate;
                        Cols = Cols * CurrProduct.GetPos(CurPos).ResizeRate;
                    }
                    else
                    {
                        AppUtil.ShowErrorBox("当前为仅粗定位模式，粗定位模板不存在，请完善第一步骤！");
                    }
                }
                // An empty tuple means either no match reached minScore or no model file was
                // found.
                if (Rows.TupleLength() > 0)
                {
                    txtRow.DoubleValue = (double)Rows;
                    txtCol.DoubleValue = (double)Cols;
                    txtAngle.DoubleValue = (double)angle;
                    // The contour file is named by the numeric channel ID, not by the channel
                    // letter used for the model files.
                    var contoursFilePath = CurrProduct.id + "/Pos" + (cbPos.SelectedIndex + 1).ToString() + "/" + "model_contour_" + currChannelID.ToString() + ".hobj";
                    if (File.Exists(contoursFilePath))
                    {
                        HXLDCont xLDContModel = new HXLDCont();
                        xLDContModel.ReadObject(contoursFilePath);//*Contours XLD
                        // The rigid transform maps the stored reference pose (ModelRows,
                        // ModelCols, ModelAngles) onto the pose just found, so the contour saved
                        // at the reference pose is drawn over the match.
                        HHomMat2D homMat2D = new HHomMat2D();
                        //*计算位置偏移矩阵
                        homMat2D.VectorAngleToRigid(CurrProduct.GetPos(CurPos).ModelRows[currChannelID],
                        CurrProduct.GetPos(CurPos).ModelCols[currChannelID],
                        CurrProduct.GetPos(CurPos).ModelAngles[currChannelID], (double)Rows, (double)Cols, (double)angle);
                        HXLDCont transContour = xLDContModel.AffineTransContourXld(homMat2D);
                        _HWin.DispXld(transContour, true, false, false);
                    }
                    AppUtil.ShowInfoBox("计算成功，请保存参数！");
                }
                else
                {
                    AppUtil.ShowErrorTip("重心查找失败，请尝试手动微调重心参数后再保存!");
                }
            }
            catch (Exception ee)
            {
                // The full exception text, including its stack trace, is shown.
                AppUtil.ShowErrorBox(ee.ToString());
            }
        }

        /// <summary>
        /// Checks every channel of the current position and stops at the first problem, so only one
        /// message is shown per click.
        /// </summary>
        private void bnCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < CurrProduct.GetPos(CurPos).ChannelCount; i++)
            {
                // A value of exactly 0 in row or column counts as unset; an angle of 0 is a real
                // reference angle.
                if (CurrProduct.GetPos(CurPos).RegionModelRows[i] == 0 || CurrProduct.GetPos(CurPos).RegionModelCols[i] == 0)
                {
                    AppUtil.ShowErrorBox("通道" + (i + 1).ToString() + "，重心未设置！请设置保存！");
                    return;
                }

                // MulRegions[i] is the region list of channel i.
                var regionList = CurrProduct.GetPos(CurPos).MulRegions[i];

                for (int j = 0; j < regionList.Count; j++)
                {
                    if (regionList[j].enabled)
                    {
                        // Each enabled region needs a tif named with a zero-based channel and a
                        // one-based region. For example, channel 0 region 1 gives region_0_1.tif.
                        // Disabled regions are skipped.
                        var filePath = CurrProduct.id + "/Pos" + CurPos.ToString() + "/region_" + i.ToString() + "_" + (j + 1).ToString() + ".tif";
                        if (!File.Exists(filePath))
                        {
                            AppUtil.ShowErrorBox("通道" + (i + 1).ToString() + "，区域" + (j + 1).ToString() + "，文件不存在！请设置保存！");
                            return;
                        }
                    }
                }
            }
            // Reached only when every channel has a center and every enabled region has its file.
            AppUtil.ShowInfoTip("自检通过！");
        }

        private void ckShowMatchLocal_CheckedChanged(object sender, EventArgs e)
        {
            ShowMatchRegion();
        }

        /// <summary>
        /// Records the selected node as the channel's current region, which the model dialogs later
        /// read. Then shows that region either mapped into the template frame or as saved on the
        /// crop image.
        /// </summary>
        private void ShowMatchRegion()
        {
            TreeNode selectNode = tvRegions.SelectedNode;
            // Without a selected region node there is nothing to show.
            if (selectNode == null) return;
            // currRegionIDs keeps one selected node index per channel.
            currRegionIDs[currChannelID] = selectNode.Index;

            if (ckShowMatchLocal.Checked)
            {
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                byte[] ii = new byte[] { (byte)(97 + currChannelID) };
                string channelName = asciiEncoding.GetString(ii);//convert the byte to string
                // SavedRegions is indexed by tree node index. A null entry draws nothing and
                // leaves the previous display in place.
                if (SavedRegions[currRegionIDs[currChannelID]] != null)
                {
                    //*计算位置偏移矩阵
                    HHomMat2D homMat2D = new HHomMat2D();
                    // This builds a rigid transform from the region pose (reference pose plus the
                    // region's own offset) to the template pose. It places the saved region in the
                    // frame of the small_ image shown below.
                    // Chip nodes come first in the tree and have no offsets; region nodes follow them.
                    RegionInfo reg = currRegionIDs[currChannelID] < chipRegionCount ? new RegionInfo() : CurrProduct.GetPos(CurPos).MulRegions[currChannelID][currRegionIDs[currChannelID] - chipRegionCount];
                    homMat2D.VectorAngleToRigid(
                    CurrProduct.GetPos(CurPos).RegionModelRows[currChannelID] + reg.OffsetRow,
                    CurrProduct.GetPos(CurPos).RegionModelCols[currChannelID] + reg.OffsetCol,
                    CurrProduct.GetPos(CurPos).RegionModelAngles[currChannelID] + reg.OffsetAngle,
                     CurrProduct.GetPos(CurPos).ModelRows[currChannelID], CurrProduct.GetPos(CurPos).ModelCols[currChannelID],
                     CurrProduct.GetPos(CurPos).ModelAngles[currChannelID]);

                    // The region is moved into template coordinates and drawn over the channel's
                    // small_ bitmap. That bitmap is read from disk on every call.
                    HRegion curShowRegion = SavedRegions[currRegionIDs[currChannelID]].AffineTransRegion(homMat2D, "nearest_neighbor");

                    HImage curHImage = new HImage();
                    curHImage.ReadImage(CurrProduct.id + "/Pos" + CurPos.ToString() + "/small_" + channelName + ".bmp");
                    _HWin.SetHImage(curHImage, false, false);
                    _HWin.DispObj(curShowRegion, true, false, true);

                }
            }
            else
            {
                // drawRegion stays false while the crop image and saved region are put on the
                // window, and is set to true only afterwards.
                if (drawRegion) drawRegion = false;
                // In this view the saved region is drawn on the crop image without any transform.
                _HWin.SetHImage(CropImages[currChannelID], false, false);
                if (SavedRegions[selectNode.Index] != null)
                {
                    _HWin.DispObj(SavedRegions[selectNode.Index], true, false, true);
                }

                drawRegion = true;

            }
        }
        private void ckRect_CheckedChanged(object sender, EventArgs e)
        {
            _HWin.IsRect = ckRect.Checked;
        }

        /// <summary>
        /// Switches the window into subtract mode with moving turned off. The circle radius comes
        /// from the text box, and any region already subtracted is shown first.
        /// </summary>
        private void bnReduceRegion_Click(object sender, EventArgs e)
        {
            try
            {
                _HWin.CanMove = false;
                bnReduceRegion.Enabled = false;
                _HWin.ReduceRadius = txtReduceCircleRadius.DoubleValue;
                if (ProcSubRegion != null)
                {
                    _HWin.DispObj(ProcSubRegion, true, true, true);
                }

                _HWin.IsSubbing = true;

            }
            catch (Exception ee)
            {
                AppUtil.ShowErrorBox(ee.Message);
            }
        }

        private void bnClearSub_Click(object sender, EventArgs e)
        {
            // After disposal the field is set to null, so the reduce and save handlers skip
            // drawing it.
            ProcSubRegion?.Dispose();
            ProcSubRegion = null;
        }

        /// <summary>
        /// Puts a new ROI of the selected shape on the window. If no option is checked, nothing
        /// happens.
        /// </summary>
        private void bnDrawManual_Click(object sender, EventArgs e)
        {
            if (rdRect.Checked)
            {
                ROIRectangle1 rect1 = new ROIRectangle1();
                _HWin.SetROI(rect1);
            }
            else if (rdCircle.Checked)
            {
                ROICircle circle = new ROICircle();
                _HWin.SetROI(circle);
            }
            else if (rdLine.Checked)
            {
                ROILine line = new ROILine();
                _HWin.SetROI(line);
            }
            else if (rdRect2.Checked)
            {
                ROIRectangle2 rect2 = new ROIRectangle2();
                _HWin.SetROI(rect2);
            }
        }


        /// <summary>
        /// The dialog gets one-based channel and region numbers and a clone of the image picked in
        /// cbSpace.
        /// </summary>
        private void bnLDModel_Click(object sender, EventArgs e)
        {
            FLDModel f = new FLDModel();
            f.CurPos = CurPos;
            f.ChannelIndex = currChannelID + 1;
            f.RegionIndex = currRegionIDs[currChannelID] + 1;
            f.SetHImage(SpaceImages[cbSpace.SelectedIndex].Clone());
            f.ShowDialog();
        }

        private void bnDeformModel_Click(object sender, EventArgs e)
        {
            FDeformModel f = new FDeformModel();
            f.PosIndex = CurPos;
            f.ChannelIndex = currChannelID + 1;
            f.RegionIndex = currRegionIDs[currChannelID] + 1;
            // The image is passed only when a crop exists for the channel. The dialog opens in
            // either case.
            if (CropImages.Count > currChannelID && currChannelID >= 0 && CropImages[currChannelID] != null)
                f.SetHImage(CropImages[currChannelID].Clone());
            f.ShowDialog();
        }

        /// <summary>
        /// Turns on Ctrl-drag translation and turns off adding process regions. SegRegions is
        /// created as an empty region if it is null, so later handlers such as bnSaveLaser_Click
        /// can call its methods.
        /// </summary>
        private void bnRegionTranslate_Click(object sender, EventArgs e)
        {
            bnRegionTranslate.Enabled = false;
            AppUtil.ShowInfoBox("请按住Ctrl并选中某区域进行移动，鼠标右键确认");
            _HWin.canTranslate = true;
            if (SegRegions == null)
            {
                SegRegions = new HRegion();
                SegRegions.GenEmptyRegion();
            }
            bnAddProcRegions.Enabled = false;
        }

        private void tableLayoutAll_Paint(object sender, PaintEventArgs e)
        {

        }

        private void uiButton1_Click_1(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Tree node i corresponds to SegRegions object i + 1, because HALCON object indices start
        /// at 1. Checked nodes are gathered, merged and written as the channel's laser region.
        /// </summary>
        private void bnSaveLaser_Click(object sender, EventArgs e)
        {
            string filePath = CurrProduct.id + "/Pos" + (cbPos.SelectedIndex + 1).ToString() + "/";
            HRegion curRegion = new HRegion();
            curRegion.GenEmptyRegion();

            for (int i = 0; i < tvProcRegions.Nodes.Count; i++)
            {
                if (tvProcRegions.Nodes[i].Checked && SegRegions.CountObj() > i)
                {
                    curRegion = curRegion.ConcatObj(SegRegions.SelectObj(i + 1));
                }
            }
            // The area filter drops regions with no pixels, including the empty seed region. With
            // nothing checked, the count is 0 and no file is written.
            curRegion = curRegion.SelectShape("area", "and", 1, 99999999);
            _HWin.DispObj(SegRegions, true, false, false);
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            byte[] ii = new byte[] { (byte)(97 + currChannelID) };
            sChannel.Add(asciiEncoding.GetString(ii));//convert the byte to string

            // The file name takes the letter stored in sChannel at the current channel's position.
            string fileName = "laser_" + sChannel[this.currChannelID] + ".hobj";
            if (File.Exists(filePath + fileName))
            {
                // Declining the overwrite returns before anything is drawn or written.
                if (!AppUtil.ShowAskBox("区域已存在，是否覆盖？"))
                    return;
            }

            if (ProcSubRegion != null)
            {
                _HWin.SetColor("magenta");
                _HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                _HWin.HWin.HalconWindow.SetColored(12);
            }

            // When nothing is left after the filter, no file is written and no message is shown.
            if (curRegion.CountObj() > 0)
            {
                // Union1 merges all selected regions into one, so the file holds a single region.
                curRegion = curRegion.Union1();
                curRegion.WriteRegion(filePath + fileName);


                AppUtil.ShowInfoBox("区域保存成功！");
                InitRegion();
            }

        }

        private void bnCustom_Click(object sender, EventArgs e)
        {
            // Indices 2 to 4 (R, G, B) exist only after a three-channel refresh, which fills eight
            // images. A single-channel image gives only one.
            if (SpaceImages != null && SpaceImages.Count > 3)
            {
                FCustomRGB f = new FCustomRGB();
                f.InitData(SpaceImages[2], SpaceImages[3], SpaceImages[4]);
                f.ShowDialog();
            }
            else
            {
                AppUtil.ShowErrorBox("处理结果或SpaceImages为空！");
            }

        }

        /// <summary>
        /// Rebuilds SpaceImages from the current channel's crop image. Old entries are disposed
        /// first. If no crop exists for the channel, the list and the combo stay unchanged, but
        /// InitRegion still runs.
        /// </summary>
        private void RefreshChannel()
        {
            // The window's channel number is one-based.
            _HWin.imgChannel = currChannelID + 1;
            if (CropImages != null)
            {
                if ( CropImages.Count > currChannelID && currChannelID >= 0 && CropImages[currChannelID] != null)
                {
                    if (CropImages[currChannelID].CountChannels() == 3)
                    {
                        // The combo entries are added in the same order as the SpaceImages entries
                        // below, so cbSpace.SelectedIndex indexes that list directly.
                        cbSpace.Items.Clear();
                        cbSpace.Items.Add("原图");
                        cbSpace.Items.Add("灰度");
                        cbSpace.Items.Add("红R");
                        cbSpace.Items.Add("绿G");
                        cbSpace.Items.Add("蓝B");
                        cbSpace.Items.Add("色调H");
                        cbSpace.Items.Add("饱和度S");
                        cbSpace.Items.Add("明度V");
                        if (SpaceImages != null && SpaceImages.Count > 0)
                        {
                            for (int i = 0; i < SpaceImages.Count; i++)
                            {
                                SpaceImages[i]?.Dispose();
                                SpaceImages[i] = null;
                            }
                            SpaceImages.Clear();
                        }
                        SpaceImages = new List<HImage>();
                        // Index 0 holds a clone of the crop, and it is disposed with the other
                        // entries on the next refresh.
                        var img = CropImages[currChannelID].Clone();
                        SpaceImages.Add(img);

                        // Decompose3 splits the color image into R, G and B, and these three
                        // images feed both the gray and the HSV conversions.
                        var imgR = img.Decompose3(out HImage imgG, out HImage imgB);
                        var imgGray = imgR.Rgb3ToGray(imgG, imgB);

                        // TransFromRgb with "hsv" returns H and gives S and V as out parameters.
                        // They become indices 5 to 7.
                        var imgH = imgR.TransFromRgb(imgG, imgB, out HImage imgS, out HImage imgV, "hsv");
                        SpaceImages.Add(imgGray);//1
                        SpaceImages.Add(imgR);
                        SpaceImages.Add(imgG);
                        SpaceImages.Add(imgB);
                        SpaceImages.Add(imgH);
                        SpaceImages.Add(imgS);
                        SpaceImages.Add(imgV);
                        cbSpace.SelectedIndex = 0;
                    }
                    else
                    {
                        cbSpace.Items.Clear();
                        cbSpace.Items.Add("原图");

                        if (SpaceImages != null && SpaceImages.Count > 0)
                        {
                            for (int i = 0; i < SpaceImages.Count; i++)
                            {
                                SpaceImages[i]?.Dispose();
                                SpaceImages[i] = null;
                            }
                            SpaceImages.Clear();
                        }
                        SpaceImages = new List<HImage>();
                        // A crop without three channels gives a one-entry list, and only "原图"
                        // appears in the combo.
                        SpaceImages.Add(CropImages[currChannelID].Clone());
                        cbSpace.SelectedIndex = 0;
                    }
                }
            }

            InitRegion();
        }

        private void proGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Only shows a tip. The property grid has already set the new value on its selected
            // object, and nothing is saved here.
            AppUtil.ShowSuccessTip("参数暂存成功！");
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose call, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
