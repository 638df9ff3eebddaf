/*
 * Lets the user build and edit inspection regions on each channel's crop image for one position of
 * the current product, shown in an embedded Halcon render window. InitProduct builds the position
 * list and channel tabs, loads one crop image per channel from disk or the platform, and fills the
 * model row, column, angle and chip-count fields. Threshold, region-growing, erase, paint and
 * translate handlers all rewrite the shared SegRegions and then recompute Areas, Rows and Cols
 * from it. A 20 ms timer polls tree check boxes to redraw selections, and bnSave_Click writes the
 * edited values back into the product and saves the configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Sunny.UI;
using HalconDotNet;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding;
using Brivono.Socket.AOIClient;
using System.Runtime.InteropServices;
using Brivono.Client.Proto;
namespace Brivono.Algorithm.SolidWelding.UI
{
    public partial class PanelRegionSet : UserControl
    {
        /// <summary>
        /// Render window created in the constructor; its mouse and paint events drive every
        /// region-editing handler below.
        /// </summary>
        private SolidWelding.FormSuperRender _HWin = null;
        /// <summary>
        /// One entry per channel of the current position, with null where no crop image could be
        /// loaded, so the list index matches the channel index.
        /// </summary>
        private List<HImage> CropImages = null;  

        /// <summary>
        /// Looks the product up again on every read, so a changed setProductID takes effect without
        /// resetting this control.
        /// </summary>
        public ProductInfo CurrProduct
        {
            get
            {
                return AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            }
        }

        private ProductInfo _CurrProduct = null;

        /// <summary>
        /// Channel letters built in InitProduct, one per channel, used in crop image file names.
        /// </summary>
        private List<string> sChannel = new List<string>();
        private List<string> filePaths = new List<string>();
        /// <summary>
        /// Set once any crop image loads; SegRegion returns early while it is false.
        /// </summary>
        bool drawRegion = false;
        int chipRegionCount = 0;
        /// <summary>
        /// Index of the selected channel tab; it also indexes CropImages and the per-channel model
        /// arrays.
        /// </summary>
        int currChannelID = 0;
        int forceChannelID = 0;
        /// <summary>
        /// Regions listed in tvRegions, matched to tree nodes by index in RegionCheckChange.
        /// </summary>
        private List<HRegion> SavedRegions = null;
        private List<int> currRegionIDs = null;
        private HRegion PreRegion = null;
        /// <summary>
        /// Working segmentation, split into connected components; Areas, Rows and Cols are
        /// recomputed from it after each change so the three tuples stay aligned with its
        /// components.
        /// </summary>
        private HRegion SegRegions = null;
        private HRegion NewSegRegions = null;
        private HTuple Rows = null;
        private HTuple Cols = null;
        private HTuple Areas = null;
        /// <summary>
        /// One-based position number; cbPos index 0 maps to position 1.
        /// </summary>
        private int CurPos = 1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Native entry point; strings are marshaled as ANSI and the match count is returned
        /// through result_numbers.
        /// </summary>
        [DllImport(@"match_dll\shape_based_matching_test.dll", CharSet = CharSet.Ansi)]
          public static extern IntPtr shape_match(string mode, IntPtr img_arr, int width, int height, string template_path, string template_save_path,
                   float angle_min, float angle_max, float weak_thresh, float strong_thresh, int duplicate_removal_mode, float match_threshold, 
                   float nms_score_thresh, float nms_thresh, string output, bool visualization,ref int result_numbers);

        /// <summary>
        /// Wires the render window's events to the handlers in this class, then loads the current
        /// product through InitProduct.
        /// </summary>
        public PanelRegionSet()
        {
            this.DoubleBuffered = true;
            InitializeComponent();
            // Tooltips say a larger row value moves up, a larger column moves left and a larger
            // angle turns clockwise.
            tabChannels.Tag = 1;
            _HWin = new FormSuperRender();
            _HWin.Dock = DockStyle.Fill;
            _HWin.Margin = new Padding(1);
            _HWin.MagicDown += new MagicMouseDown(OnMagicDown);
            _HWin.ReduceDown += new ReduceMouseDown(OnReduceDown);

            _HWin.PaintUp += new PaintMouseUp(_HWin_PaintUp);
            _HWin.PaintEvent += new PaintEventHandler(_HWin_Paint);
            _HWin.SubDown += new SubMouseDown(OnSubDown);

            _HWin.DrawUp += new DrawManualUp(OnDrawMouseUp);

            _HWin.TranslateEvent += new TranslateEventHandler(_HWin_Translate);
            this.tt.SetToolTip(this.txtRow, "调大——上移", "Orvex", 61530, 32, UIColor.Blue);
            this.tt.SetToolTip(this.txtCol, "调大——左移", "Orvex", 61530, 32, UIColor.Blue);
            this.tt.SetToolTip(this.txtAngle, "调大——顺时针", "Orvex", 61530, 32, UIColor.Blue);
            this.tt.SetToolTip(this.lblRow, "调大——上移", "Orvex", 61530, 32, UIColor.Blue);
            this.tt.SetToolTip(this.lblCol, "调大——左移", "Orvex", 61530, 32, UIColor.Blue);
            this.tt.SetToolTip(this.lblAngle, "调大——顺时针", "Orvex", 61530, 32, UIColor.Blue);
            _HWin.DefaultShowRegionType = ShowRegionType.TransRegion;
            _HWin.imgChannel = 1;
            CropImages = new List<HImage>();
            SpaceImages = new List<HImage>();
            // The render window fills cell (0,1) of the layout table.
            this.tableLayoutAll.Controls.Add(_HWin);
            this.tableLayoutAll.SetCellPosition(_HWin, new TableLayoutPanelCellPosition(0, 1));

            tvProcRegions.Nodes.Clear();
            InitProduct();


            txtThreDown.ValueChanged += new UIIntegerUpDown.OnValueChanged(txtThreDown_ValueChanged);
            txtThreUp.ValueChanged += new UIIntegerUpDown.OnValueChanged(txtThreUp_ValueChanged);

            // Polls tree check states every 20 ms; see tkCheckChanged_Tick.
            tkCheckChanged = new Timer();
            tkCheckChanged.Interval = 20;
            tkCheckChanged.Enabled = true;
            tkCheckChanged.Start();
            tkCheckChanged.Tick += new EventHandler(tkCheckChanged_Tick);
            Checks = new List<bool>();
            RegionChecks = new List<bool>();
            currChannelID = 0;
        }
        private List<bool> Checks;
        private List<bool> RegionChecks;
        private Timer tkCheckChanged;

        private UIPanel uiPanel1;
        private TableLayoutPanel tableLayoutAll;
        private UIPanel pnUp;
        private UISymbolButton bnSetModel;
        private UITabControl tabChannels;
        private TabPage tabPage8;
        private TabPage tabPage9;
        private UIButton bnCustom;
        private UIButton bnAddPreRegion;
        private UIButton bnProcSeleRegion;
        private UIButton bnRefresh;
        private UIButton bnAddRegion;
        private UITabControl uiTabControl1;
        private TabPage tabPage1;
        private UIButton bnRead;
        private UICheckBox ckRect;
        private UITextBox txtPaintRadius;
        private UIButton bnPaint;
        private UITextBox txtReduceCircleRadius;
        private UIButton bnReduce;
        private UIIntegerUpDown txtThreUp;
        private UIIntegerUpDown txtThreDown;
        private UILabel lblThreDown;
        private UILabel lblThreUp;
        private TabPage tabPage3;
        private UIButton bnAnyRegion;
        private UITextBox txtSimilarity;
        private UILabel lblSimilarity;
        private UIButton bnMagic;
        private TabPage tabPage7;
        private UISymbolButton bnSub;
        private UISymbolButton bnAdd;
        private UIRadioButton rdCircle;
        private UIRadioButton rdRect;
        private UIButton bnDrawRegion;
        private UIPanel pnRight;
        private UITextBox txtDila;
        private UITextBox txtEroInner;
        private UITextBox txtFill;
        private UITextBox txtEroOuter;
        private UITextBox txtSmooth;
        private UICheckBox ckFillReverse;
        private UICheckBox ckSMReverse;
        private UICheckBox ckDilaReverse;
        private UICheckBox ckEroReverse;
        private UICheckBox ckFill;
        private UICheckBox ckEroInner;
        private UIButton bnSaveRegion;
        private UITreeView tvProcRegions;
        private UIButton bnAddProcRegions;
        private UICheckBox ckSmooth;
        private UICheckBox ckFillArea;
        private UICheckBox ckDila;
        private UICheckBox ckEroOuter;
        private UIButton bnSave;
        private UITreeView tvRegions;
        private UIButton bnImport;
        private UILabel lblCol;
        private UITextBox txtCol;
        private UILabel lblRow;
        private UITextBox txtRow;
        private UILabel lblAngle;
        private UITextBox txtAngle;
        private UIButton bnCalCenter;
        private UIToolTip tt;
        private UIButton bnCheck;
        private UICheckBox ckShowMatchLocal;
        private UIRadioButton rdLine;
        private UIButton bnReduceRegion;
        private UIRadioButton rbSub;
        private UIRadioButton rbAdd;
        private UIRadioButton rdRect2;
        private UIButton bnDrawManual;
        private UILabel uiLabel1;
        private UIComboBox cbSpace;
        /// <summary>
        /// Images offered by cbSpace; the constructor replaces this list with a new empty one.
        /// </summary>
        private List<HImage> SpaceImages = new List<HImage>();
        private UIButton bnLDModel;
        private UIButton bnDeformModel;
        private UILabel uiLabel6;
        private UIComboBox cbPos;
        private UIButton bnRegionTranslate;
        private UIIntegerUpDown txtAreaUp;
        private UIIntegerUpDown txtAreaDown;
        private UILabel uiLabel2;
        private UILabel uiLabel3;
        private UITreeView tvChipRegions;
        private UITabControl uiTabControl2;
        private TabPage tabPage2;
        private TabPage tabPage4;
        private UIButton bnSaveLaser;
        private TableLayoutPanel tableLayoutPanel1;
        private UIPanel uiPanel2;
        private UILabel uiLabel4;
        private UIComboBox uiComboBox1;
        private UIComboBox uiComboBox2;
        private UILabel uiLabel5;
        private UICheckBox uiCheckBox1;
        private UIButton uiButton1;
        private UIButton bnClearSub;
        private UILabel uiLabel7;
        private UITextBox uiTextBox1;
        private UILabel uiLabel8;
        private UITextBox uiTextBox2;
        private UILabel uiLabel9;
        private UITextBox uiTextBox3;
        private UIButton uiButton3;
        private UITreeView uiTreeView1;
        private UIButton uiButton4;
        private UIIntegerUpDown uiIntegerUpDown1;
        private UIIntegerUpDown uiIntegerUpDown2;
        private UILabel uiLabel10;
        private UILabel uiLabel11;
        private UIRadioButton uiRadioButton1;
        private UIRadioButton uiRadioButton2;
        private UIButton uiButton5;
        private UIButton uiButton6;
        private UICheckBox uiCheckBox2;
        private UITextBox uiTextBox4;
        private UIButton uiButton7;
        private UITextBox uiTextBox5;
        private UIButton uiButton8;
        private UIIntegerUpDown uiIntegerUpDown3;
        private UIIntegerUpDown uiIntegerUpDown4;
        private UILabel uiLabel12;
        private UILabel uiLabel13;
        private UIButton uiButton9;
        private UITextBox uiTextBox6;
        private UILabel uiLabel14;
        private UIButton uiButton10;
        private TabPage tabPage5;
        private UIButton uiButton11;
        private UIButton uiButton12;
        private UIRadioButton uiRadioButton3;
        private UIRadioButton uiRadioButton4;
        private UISymbolButton uiSymbolButton1;
        private UISymbolButton uiSymbolButton2;
        private UIRadioButton uiRadioButton5;
        private UIRadioButton uiRadioButton6;
        private UIButton uiButton13;
        private UIButton uiButton14;
        private UIButton uiButton15;
        private UIButton uiButton16;
        private UIButton uiButton17;
        private UITabControl uiTabControl3;
        private TabPage tabPage6;
        private TabPage tabPage10;
        private UISymbolButton uiSymbolButton3;
        private UIButton uiButton18;
        private UIPanel uiPanel3;
        private UIButton uiButton19;
        private UIButton uiButton20;
        private UITextBox uiTextBox7;
        private UITextBox uiTextBox8;
        private UITextBox uiTextBox9;
        private UITextBox uiTextBox10;
        private UITextBox uiTextBox11;
        private UICheckBox uiCheckBox3;
        private UICheckBox uiCheckBox4;
        private UICheckBox uiCheckBox5;
        private UICheckBox uiCheckBox6;
        private UICheckBox uiCheckBox7;
        private UICheckBox uiCheckBox8;
        private UIButton uiButton21;
        private UITreeView uiTreeView2;
        private UIButton uiButton22;
        private UICheckBox uiCheckBox9;
        private UICheckBox uiCheckBox10;
        private UICheckBox uiCheckBox11;
        private UICheckBox uiCheckBox12;
        private UILabel uiLabel15;
        private UITextBox txtChipCount;
        private UILabel uiLabel17;
        private UILabel uiLabel16;
        private UITextBox txtLength2;
        private UITextBox txtLength1;
        private UICheckBox ckChangeRegion;
        private HRegion addsubRegion = null;
        /// <summary>
        /// Exclusion mask painted in OnSubDown and subtracted from every threshold result in
        /// SegRegion; it is created lazily as an empty region.
        /// </summary>
        private HRegion ProcSubRegion = null;

        /// <summary>
        /// Shows the image chosen in cbSpace only when the index is set, inside the list and not
        /// null, so an empty list or no selection leaves the window unchanged.
        /// </summary>
        private void RefreshSpace()
        {
            if (cbSpace.SelectedIndex >= 0 && SpaceImages.Count > cbSpace.SelectedIndex && SpaceImages[cbSpace.SelectedIndex] != null)
            {
                _HWin.SetHImage(SpaceImages[cbSpace.SelectedIndex], false, false);
            }
        }
        private void cbSpace_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshSpace();
        }
        /// <summary>
        /// Replaces the working segmentation with the moved region, split into components, but only
        /// when a segmentation already exists; the success box is shown either way.
        /// </summary>
        private void _HWin_Translate(HRegion roi)
        {
            if (SegRegions != null)
            {
                SegRegions = SegRegions.Union1();
                SegRegions = roi;
                SegRegions = SegRegions.Connection();
                Areas = SegRegions.AreaCenter(out Rows, out Cols);
                _HWin.DispObj(SegRegions, true, false, true);
            }
            bnRegionTranslate.Enabled = true;
            // Adding to the processed list is only offered while a non-empty segmentation exists.
            if (SegRegions != null && SegRegions.Area > 0)
            {
                bnAddProcRegions.Enabled = true;
            }
            AppUtil.ShowInfoBox("区域移动修改成功！");
        }
        /// <summary>
        /// Called when painting ends to re-enable the paint and erase buttons.
        /// </summary>
        private void _HWin_PaintUp()
        {
            bnPaint.Enabled = true;
            if (SegRegions != null && SegRegions.Area > 0)
            {
                bnAddProcRegions.Enabled = true;
            }
            bnReduce.Enabled = true;
            bnReduceRegion.Enabled = true;
        }
        /// <summary>
        /// Merges the painted stroke into the segmentation: all components are joined, the stroke
        /// is added, and the result is split again so touching pieces become one component.
        /// </summary>
        private void _HWin_Paint(HRegion roi)
        {
            if (SegRegions != null)
            {
                SegRegions = SegRegions.Union1();
                SegRegions = SegRegions.Union2(roi);
                SegRegions = SegRegions.Union1();
                SegRegions = SegRegions.Connection();
                Areas = SegRegions.AreaCenter(out Rows, out Cols);
                _HWin.DispObj(SegRegions, true, false, true);
            }
        }
        /// <summary>
        /// Each click adds or removes one brush shape in the exclusion mask, depending on rbAdd.
        /// With ckRect checked the shape is a square of half-width equal to the radius, so radius
        /// 10 gives about 20 by 20 pixels centered on the click; otherwise a circle of that radius.
        /// </summary>
        private void OnSubDown(int row, int col)
        {
            try
            {
                if (ProcSubRegion == null)
                {
                    ProcSubRegion = new HRegion();
                    ProcSubRegion.GenEmptyRegion();
                }
                HRegion addRegion = new HRegion();
                addRegion.GenEmptyRegion();
                if (ckRect.Checked)
                {
                    addRegion.GenRectangle2(row, col, 0, txtReduceCircleRadius.DoubleValue, txtReduceCircleRadius.DoubleValue);
                }
                else
                {
                    addRegion.GenCircle(row, col, txtReduceCircleRadius.DoubleValue);
                }
                if (rbAdd.Checked)
                {
                    ProcSubRegion = ProcSubRegion.Union2(addRegion);
                }
                else
                {
                    ProcSubRegion = ProcSubRegion.Difference(addRegion);
                }
                _HWin.SetColor("magenta");
                _HWin.DispObj(ProcSubRegion, true, true, true);
            }
            catch (Exception ex)
            {
                AppUtil.ShowErrorBox(ex.ToString());
            }

        }
        /// <summary>
        /// Erases a brush shape at the click from the segmentation, then drops components outside
        /// the area range. The brush is drawn in yellow and the exclusion mask in magenta over the
        /// result.
        /// </summary>
        private void OnReduceDown(int row, int col)
        {
            try
            {
                if (SegRegions != null)
                {
                    HRegion addRegion = new HRegion();
                    addRegion.GenEmptyRegion();
                    if (ckRect.Checked)
                    {
                        addRegion.GenRectangle2(row, col, 0, txtReduceCircleRadius.DoubleValue, txtReduceCircleRadius.DoubleValue);
                    }
                    else
                    {
                        addRegion.GenCircle(row, col, txtReduceCircleRadius.DoubleValue);
                    }
                    SegRegions = SegRegions.Difference(addRegion);//减去绘制区域会增加更多的细小区域，需要去掉细小区域
                    SegRegions = SegRegions.SelectShape("area", "and", txtAreaDown.Value, txtAreaUp.Value);
                    Areas = SegRegions.AreaCenter(out Rows, out Cols);
                    // Nothing is redrawn when no component is left inside the area range.
                    if (Areas.TupleLength() > 0)
                    {
                        bnAddProcRegions.Enabled = true;
                        _HWin.DispObj(SegRegions, true, false, true);
                        _HWin.SetColor("yellow");
                        _HWin.HWin.HalconWindow.DispObj(addRegion);
                        if (ProcSubRegion != null)
                        {
                            _HWin.SetColor("magenta");
                            _HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                            _HWin.HWin.HalconWindow.SetColored(12);
                        }
                        _HWin.HWin.HalconWindow.SetColored(12);
                    }
                }
            }
            catch (Exception ex)
            {
                AppUtil.ShowErrorBox(ex.ToString());
            }
        }
        /// <summary>
        /// On mouse down, grows a region from the clicked pixel on the image chosen in cbSpace with
        /// txtSimilarity as tolerance, processes it and filters it by area. On mouse up it only
        /// restores the cursor and re-enables the magic button.
        /// </summary>
        private void OnMagicDown(int row, int col, bool isUp = false)
        {
            try
            {
                if (!isUp)
                {
                    if (SpaceImages[cbSpace.SelectedIndex] != null)
                    {
                        SegRegions = SpaceImages[cbSpace.SelectedIndex].RegiongrowingMean(new HTuple(row), new HTuple(col), txtSimilarity.DoubleValue, 50);

                        SegRegions = SegRegions.Connection();
                        ProcRegion(ref SegRegions);
                        SegRegions = SegRegions.SelectShape("area", "and", txtAreaDown.Value, txtAreaUp.Value);
                        Areas = SegRegions.AreaCenter(out Rows, out Cols);
                        // At least one component passed the area filter.
                        if (Areas.TupleLength() > 0)
                        {
                            bnAddProcRegions.Enabled = true;
                            _HWin.DispObj(SegRegions, true, false, false);
                            if (ProcSubRegion != null)
                            {
                                _HWin.SetColor("magenta");
                                _HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                                _HWin.HWin.HalconWindow.SetColored(12);
                            }
                        }
                    }
                }
                else
                {

                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    bnMagic.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                AppUtil.ShowErrorBox(ex.ToString());
            }
        }

        /// <summary>
        /// Either threshold bound changing re-runs the segmentation.
        /// </summary>
        private void txtThreUp_ValueChanged(object sender, int value)
        {
            SegRegion();
        }

        private void txtThreDown_ValueChanged(object sender, int value)
        {
            SegRegion();
        }
        /// <summary>
        /// Thresholds the cbSpace image between the two bounds, removes the exclusion mask, splits
        /// into components and keeps those inside the area range. The area filter runs again after
        /// ProcRegion so the result still honors the range. Errors are logged and shown as one
        /// generic message.
        /// </summary>
        private void SegRegion()
        {
            if (!drawRegion)
                return;
            try
            {
                double minThre = txtThreDown.Value;
                double maxThre = txtThreUp.Value;
                // Bounds must be strictly increasing; 100 and 100, or 120 and 100, leave the
                // previous segmentation as it is.
                if (maxThre <= minThre)
                    return;
                if (SpaceImages[cbSpace.SelectedIndex] != null)
                {
                    SegRegions = SpaceImages[cbSpace.SelectedIndex].Threshold(minThre, maxThre);
                    if (ProcSubRegion != null)
                    {
                        SegRegions = SegRegions.Difference(ProcSubRegion);
                    }
                    SegRegions = SegRegions.Connection();
                    SegRegions = SegRegions.SelectShape("area", "and", txtAreaDown.Value, txtAreaUp.Value);
                    ProcRegion(ref SegRegions);
                    SegRegions = SegRegions.SelectShape("area", "and", txtAreaDown.Value, txtAreaUp.Value);
                    Areas = SegRegions.AreaCenter(out Rows, out Cols);
                    if (Areas.TupleLength() > 0)
                    {
                        bnAddProcRegions.Enabled = true;
                        _HWin.DispObj(SegRegions, true, false, true);
                        if (ProcSubRegion != null)
                        {
                            _HWin.SetColor("magenta");
                            _HWin.HWin.HalconWindow.DispObj(ProcSubRegion);
                            _HWin.HWin.HalconWindow.SetColored(12);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.Error(ex.ToString());
                AppUtil.ShowErrorBox("分割区域出错，请检查参数");
            }
        }
        /// <summary>
        /// Compares each tree node's check state with the stored flag and, at the first difference,
        /// stores the new state and redraws. The loop then stops, so one change per tree is handled
        /// per tick and further changes on later ticks. Nodes beyond the stored list's length are
        /// ignored.
        /// </summary>
        private void tkCheckChanged_Tick(object sender, EventArgs e)
        {
            if (tvProcRegions.Nodes.Count > 0)
            {
                for (int i = 0; i < tvProcRegions.Nodes.Count; i++)
                {
                    if (Checks.Count > i)
                    {
                        if (tvProcRegions.Nodes[i].Checked != Checks[i])
                        {
                            Checks[i] = tvProcRegions.Nodes[i].Checked;
                            CheckChange();
                            break;
                        }
                    }
                }
            }
            if (tvRegions.Nodes.Count > 0)
            {
                for (int i = 0; i < tvRegions.Nodes.Count; i++)
                {
                    if (RegionChecks.Count > i)
                    {
                        if (tvRegions.Nodes[i].Checked != RegionChecks[i])
                        {
                            RegionChecks[i] = tvRegions.Nodes[i].Checked;
                            RegionCheckChange();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collects the saved regions of every checked node as separate objects, skipping nodes
        /// with no region at that index.
        /// </summary>
        private void RegionCheckChange()
        {
            HRegion regions = new HRegion();
            regions.GenEmptyRegion();

            for (int i = 0; i < tvRegions.Nodes.Count; i++)
            {
                if (tvRegions.Nodes[i].Checked)
                {
                    if (SavedRegions.Count > i && SavedRegions[i] != null)
                    {
                        regions = regions.ConcatObj(SavedRegions[i]);
                    }
                }
            }
            // The area filter removes empty objects before display.
            regions = regions.SelectShape("area", "and", 1, 99999999);
            _HWin.DispObj(regions, true, false, true);
        }

        /// <summary>
        /// Position numbers are one-based, so index 0 selects position 1.
        /// </summary>
        private void cbPos_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CurPos = cbPos.SelectedIndex + 1;
            InitProduct();
        }

        /// <summary>
        /// Rebuilds the position list and, for the current position, the channel tabs, crop images
        /// and model fields. Returns false and shows an error when there is no current product.
        /// </summary>
        public bool InitProduct()
        {
            if (CurrProduct != null)
            {
                // Both selection handlers are detached while items and tabs are rebuilt and
                // selected, so setting SelectedIndex here does not call InitProduct or the tab
                // handler again; they are attached again afterwards.
                cbPos.SelectedIndexChanged -= cbPos_SelectedIndexChanged;
                cbPos.Items.Clear();
                for (int i = 1; i <= this.CurrProduct.Positions.Count; i++)
                {
                    cbPos.Items.Add("工位" + i);
                    // A position number of 0 falls back to the first position.
                    if (CurPos == 0)
                    {
                        CurPos = i;
                    }
                    if (CurPos == i)
                    {
                        tabChannels.SelectedIndexChanged -= tabChannels_SelectedIndexChanged;
                        sChannel.Clear();
                        tvProcRegions.Nodes.Clear();
                        tabChannels.TabPages.Clear();
                        bool isNew = false;
                        // Region IDs are created on the first call, with one zero per channel.
                        // Later calls keep the existing IDs and add a zero for each channel beyond
                        // them (a station with more channels).
                        if (currRegionIDs == null)
                        {
                            currRegionIDs = new List<int>();
                            isNew = true;
                        }
                        CropImages = new List<HImage>();
                        for (int k = 0; k < this.CurrProduct.GetPos(CurPos).ChannelCount; k++)
                        {
                            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                            // Channel k gets the letter with ASCII code 97 + k, so channel 0 is
                            // "a" and reads "<product id>/Pos1/smallregion_a.bmp" for position 1.
                            byte[] btNumber = new byte[] { (byte)(97 + k) };
                            sChannel.Add(asciiEncoding.GetString(btNumber));

                            string fileDir = CurrProduct.id + "/" + "Pos" + CurPos + "/";
                            string fileName = "smallregion_" + sChannel[k] + ".bmp";
                            string savePath = fileDir + fileName;
                            // A local file is used first; otherwise, when online, the image is
                            // fetched from the platform by material ID, saved under the same path
                            // and read from there.
                            if (File.Exists(savePath))
                            {
                                HImage image = new HImage();
                                image.ReadImage(savePath);
                                drawRegion = true;
                                CropImages.Add(image);
                            }
                            else
                            {
                                if (!BLL.IsOffline)
                                {
                                    //直接向平台模板端请求配置文件，平台业务属于文件服务器端
                                    var result = PlatformSocketHandler.GetBlobConfigByName(PlatformSocketClient.Instance, CurrProduct.materialID, fileName, "Pos" + CurPos);

                                    if (result.IsSuccess && result.Datas.Count > 0 && result.Datas[0].Content.ToArray().Length != 0)
                                    {
                                        AppCfg.ByteToFile(savePath, result.Datas[0].Content.ToArray());
                                        HImage image = new HImage();
                                        image.ReadImage(savePath);
                                        drawRegion = true;
                                        CropImages.Add(image);
                                    }
                                    else
                                    {
                                        AppLog.Error("通道" + sChannel[k] + "小图不存在");
                                        // A null entry keeps CropImages aligned with the channel
                                        // index when no image is available.
                                        CropImages.Add(null);
                                    }
                                }
                                else
                                {
                                    CropImages.Add(null);
                                }
                            }
                            TabPage tabPage = new TabPage();
                            tabPage.Text = "通道" + (k + 1);
                            tabChannels.TabPages.Add(tabPage);
                            if (isNew || currRegionIDs.Count <= k)
                            {
                                currRegionIDs.Add(0);
                            }
                        }
                        tabChannels.SelectedIndexChanged += new System.EventHandler(this.tabChannels_SelectedIndexChanged);
                        if (tabChannels.TabPages.Count > 0)
                        {
                            // currChannelID carries over between positions. It must be below the
                            // new position's channel count, because it also indexes CropImages and
                            // the model arrays below; otherwise the first channel is taken.
                            if (currChannelID >= tabChannels.TabPages.Count) currChannelID = 0;
                            tabChannels.SelectedIndex = currChannelID;
                        }
                        _HWin.SetShowImageType(ShowImageType.OriginSizeRate, true);
                        // Model row, column and angle are read from the position's arrays at the
                        // selected channel.
                        _HWin.SetHImage(CropImages[currChannelID], false, true);
                        txtRow.DoubleValue = CurrProduct.GetPos(CurPos).RegionModelRows[currChannelID];
                        txtCol.DoubleValue = CurrProduct.GetPos(CurPos).RegionModelCols[currChannelID];
                        txtAngle.DoubleValue = CurrProduct.GetPos(CurPos).RegionModelAngles[currChannelID];
                        txtChipCount.IntValue = CurrProduct.GetPos(CurPos).ChipCount;
                        RefreshChannel();
                        InitRegion();
                    }
                }
                // Selects the current position without triggering cbPos_SelectedIndexChanged,
                // which is attached again on the next line.
                cbPos.SelectedIndex = CurPos - 1;
                cbPos.SelectedIndexChanged += cbPos_SelectedIndexChanged;
                return true;
            }
            else
            {
                AppUtil.ShowErrorBox("当前产品信息为空！");
                return false;
            }
        }

        /// <summary>
        /// Marks the current product as the model product; the confirmation appears only when the
        /// configuration is saved.
        /// </summary>
        private void bnSetModel_Click(object sender, EventArgs e)
        {
            //设置当前料型为模板料型
            AppCfg.Cfg.modelProductID = CurrProduct.id;

            if (AppCfg.Instance.SaveCfg(false, false))
            {
                AppUtil.ShowInfoBox("设置当选料型为模板料型成功，后续添加料型时按此料型内的参数复制！");
            }
        }

        /// <summary>
        /// Writes the model row, column and angle for the selected channel and the chip count into
        /// the current position. Only after a successful save are the welding process and the
        /// regions reinitialized.
        /// </summary>
        private void bnSave_Click(object sender, EventArgs e)
        {
            ProductInfo pro = CurrProduct;
            pro.GetPos(CurPos).RegionModelRows[currChannelID] = txtRow.DoubleValue;
            pro.GetPos(CurPos).RegionModelCols[currChannelID] = txtCol.DoubleValue;
            pro.GetPos(CurPos).RegionModelAngles[currChannelID] = txtAngle.DoubleValue;
            pro.GetPos(CurPos).ChipCount = txtChipCount.IntValue;
            if (AppCfg.Instance.SaveCfg(false, false))
            {
                AppUtil.ShowInfoBox("参数保存成功！");
                BLL.CWP.Init(CurrProduct, true, false);
                InitRegion();
            }
        }
    }
}
