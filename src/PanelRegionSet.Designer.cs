// Designer part of PanelRegionSet (written for this program): builds the region-drawing page.
// Row 0 of tableLayoutAll is the top strip (station, channel tabs, colour space, model buttons);
// row 1 holds the image window in column 0 (added by the constructor) and, in column 1, the tools
// (upper tabs) above the region lists and reference position (lower tabs).
namespace Brivono.Algorithm.SolidWelding.UI
{
    partial class PanelRegionSet
    {
        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutAll = new System.Windows.Forms.TableLayoutPanel();
            this.pnUp = new Sunny.UI.UIPanel();
            this.uiLabel6 = new Sunny.UI.UILabel();
            this.cbPos = new Sunny.UI.UIComboBox();
            this.tabChannels = new Sunny.UI.UITabControl();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.uiLabel1 = new Sunny.UI.UILabel();
            this.cbSpace = new Sunny.UI.UIComboBox();
            this.bnCustom = new Sunny.UI.UIButton();
            this.bnLDModel = new Sunny.UI.UIButton();
            this.bnDeformModel = new Sunny.UI.UIButton();
            this.bnSetModel = new Sunny.UI.UISymbolButton();
            this.pnRight = new Sunny.UI.UIPanel();
            this.uiTabControl1 = new Sunny.UI.UITabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.lblThreDown = new Sunny.UI.UILabel();
            this.txtThreDown = new Sunny.UI.UIIntegerUpDown();
            this.lblThreUp = new Sunny.UI.UILabel();
            this.txtThreUp = new Sunny.UI.UIIntegerUpDown();
            this.uiLabel3 = new Sunny.UI.UILabel();
            this.txtAreaDown = new Sunny.UI.UIIntegerUpDown();
            this.uiLabel2 = new Sunny.UI.UILabel();
            this.txtAreaUp = new Sunny.UI.UIIntegerUpDown();
            this.bnMagic = new Sunny.UI.UIButton();
            this.lblSimilarity = new Sunny.UI.UILabel();
            this.txtSimilarity = new Sunny.UI.UITextBox();
            this.bnAnyRegion = new Sunny.UI.UIButton();
            this.bnRegionTranslate = new Sunny.UI.UIButton();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.bnPaint = new Sunny.UI.UIButton();
            this.uiLabel7 = new Sunny.UI.UILabel();
            this.txtPaintRadius = new Sunny.UI.UITextBox();
            this.bnReduce = new Sunny.UI.UIButton();
            this.uiLabel8 = new Sunny.UI.UILabel();
            this.txtReduceCircleRadius = new Sunny.UI.UITextBox();
            this.ckRect = new Sunny.UI.UICheckBox();
            this.uiLabel9 = new Sunny.UI.UILabel();
            this.bnReduceRegion = new Sunny.UI.UIButton();
            this.rbAdd = new Sunny.UI.UIRadioButton();
            this.rbSub = new Sunny.UI.UIRadioButton();
            this.bnClearSub = new Sunny.UI.UIButton();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.rdRect = new Sunny.UI.UIRadioButton();
            this.rdCircle = new Sunny.UI.UIRadioButton();
            this.rdLine = new Sunny.UI.UIRadioButton();
            this.rdRect2 = new Sunny.UI.UIRadioButton();
            this.bnDrawRegion = new Sunny.UI.UIButton();
            this.bnDrawManual = new Sunny.UI.UIButton();
            this.bnAdd = new Sunny.UI.UISymbolButton();
            this.bnSub = new Sunny.UI.UISymbolButton();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.ckSmooth = new Sunny.UI.UICheckBox();
            this.txtSmooth = new Sunny.UI.UITextBox();
            this.ckSMReverse = new Sunny.UI.UICheckBox();
            this.ckFill = new Sunny.UI.UICheckBox();
            this.ckFillReverse = new Sunny.UI.UICheckBox();
            this.ckFillArea = new Sunny.UI.UICheckBox();
            this.txtFill = new Sunny.UI.UITextBox();
            this.ckDila = new Sunny.UI.UICheckBox();
            this.txtDila = new Sunny.UI.UITextBox();
            this.ckDilaReverse = new Sunny.UI.UICheckBox();
            this.ckEroOuter = new Sunny.UI.UICheckBox();
            this.txtEroOuter = new Sunny.UI.UITextBox();
            this.ckEroReverse = new Sunny.UI.UICheckBox();
            this.ckEroInner = new Sunny.UI.UICheckBox();
            this.txtEroInner = new Sunny.UI.UITextBox();
            this.bnProcSeleRegion = new Sunny.UI.UIButton();
            this.bnAddPreRegion = new Sunny.UI.UIButton();
            this.uiTabControl2 = new Sunny.UI.UITabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.bnAddProcRegions = new Sunny.UI.UIButton();
            this.tvProcRegions = new Sunny.UI.UITreeView();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.bnRefresh = new Sunny.UI.UIButton();
            this.bnAddRegion = new Sunny.UI.UIButton();
            this.bnRead = new Sunny.UI.UIButton();
            this.bnImport = new Sunny.UI.UIButton();
            this.tvRegions = new Sunny.UI.UITreeView();
            this.bnSaveRegion = new Sunny.UI.UIButton();
            this.bnSaveLaser = new Sunny.UI.UIButton();
            this.ckChangeRegion = new Sunny.UI.UICheckBox();
            this.uiLabel16 = new Sunny.UI.UILabel();
            this.txtLength1 = new Sunny.UI.UITextBox();
            this.uiLabel17 = new Sunny.UI.UILabel();
            this.txtLength2 = new Sunny.UI.UITextBox();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.lblRow = new Sunny.UI.UILabel();
            this.txtRow = new Sunny.UI.UITextBox();
            this.lblCol = new Sunny.UI.UILabel();
            this.txtCol = new Sunny.UI.UITextBox();
            this.lblAngle = new Sunny.UI.UILabel();
            this.txtAngle = new Sunny.UI.UITextBox();
            this.uiLabel15 = new Sunny.UI.UILabel();
            this.txtChipCount = new Sunny.UI.UITextBox();
            this.bnCalCenter = new Sunny.UI.UIButton();
            this.bnSave = new Sunny.UI.UIButton();
            this.bnCheck = new Sunny.UI.UIButton();
            this.ckShowMatchLocal = new Sunny.UI.UICheckBox();
            this.tt = new Sunny.UI.UIToolTip(this.components);
            this.tableLayoutAll.SuspendLayout();
            this.pnUp.SuspendLayout();
            this.tabChannels.SuspendLayout();
            this.pnRight.SuspendLayout();
            this.uiTabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.uiTabControl2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutAll
            // 
            this.tableLayoutAll.ColumnCount = 2;
            this.tableLayoutAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 430F));
            this.tableLayoutAll.Controls.Add(this.pnUp, 0, 0);
            this.tableLayoutAll.Controls.Add(this.pnRight, 1, 1);
            this.tableLayoutAll.SetColumnSpan(this.pnUp, 2);
            this.tableLayoutAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutAll.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutAll.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutAll.Name = "tableLayoutAll";
            this.tableLayoutAll.RowCount = 2;
            this.tableLayoutAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutAll.Size = new System.Drawing.Size(1700, 950);
            this.tableLayoutAll.TabIndex = 0;
            this.tableLayoutAll.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutAll_Paint);
            // 
            // pnUp
            // 
            this.pnUp.Controls.Add(this.uiLabel6);
            this.pnUp.Controls.Add(this.cbPos);
            this.pnUp.Controls.Add(this.tabChannels);
            this.pnUp.Controls.Add(this.uiLabel1);
            this.pnUp.Controls.Add(this.cbSpace);
            this.pnUp.Controls.Add(this.bnCustom);
            this.pnUp.Controls.Add(this.bnLDModel);
            this.pnUp.Controls.Add(this.bnDeformModel);
            this.pnUp.Controls.Add(this.bnSetModel);
            this.pnUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnUp.Location = new System.Drawing.Point(1, 1);
            this.pnUp.Margin = new System.Windows.Forms.Padding(1);
            this.pnUp.Name = "pnUp";
            this.pnUp.Size = new System.Drawing.Size(1698, 48);
            this.pnUp.TabIndex = 0;
            this.pnUp.Text = null;
            // 
            // uiLabel6
            // 
            this.uiLabel6.AutoSize = true;
            this.uiLabel6.Location = new System.Drawing.Point(8, 13);
            this.uiLabel6.Name = "uiLabel6";
            this.uiLabel6.TabIndex = 0;
            this.uiLabel6.Text = "工位：";
            // 
            // cbPos
            // 
            this.cbPos.DropDownStyle = Sunny.UI.UIDropDownStyle.DropDownList;
            this.cbPos.Location = new System.Drawing.Point(66, 9);
            this.cbPos.Name = "cbPos";
            this.cbPos.Size = new System.Drawing.Size(110, 29);
            this.cbPos.TabIndex = 1;
            // 
            // tabChannels
            // 
            this.tabChannels.Controls.Add(this.tabPage8);
            this.tabChannels.Controls.Add(this.tabPage9);
            this.tabChannels.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabChannels.ItemSize = new System.Drawing.Size(80, 35);
            this.tabChannels.Location = new System.Drawing.Point(190, 5);
            this.tabChannels.MainPage = "";
            this.tabChannels.MenuStyle = Sunny.UI.UIMenuStyle.Custom;
            this.tabChannels.Name = "tabChannels";
            this.tabChannels.SelectedIndex = 0;
            this.tabChannels.Size = new System.Drawing.Size(330, 38);
            this.tabChannels.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabChannels.TabIndex = 2;
            this.tabChannels.TabUnSelectedForeColor = System.Drawing.Color.FromArgb(240, 240, 240);
            // 
            // tabPage8
            // 
            this.tabPage8.Location = new System.Drawing.Point(0, 35);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.Size = new System.Drawing.Size(330, 3);
            this.tabPage8.TabIndex = 0;
            this.tabPage8.Text = "通道1";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // tabPage9
            // 
            this.tabPage9.Location = new System.Drawing.Point(0, 35);
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.Size = new System.Drawing.Size(330, 3);
            this.tabPage9.TabIndex = 1;
            this.tabPage9.Text = "通道2";
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // uiLabel1
            // 
            this.uiLabel1.AutoSize = true;
            this.uiLabel1.Location = new System.Drawing.Point(535, 13);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.TabIndex = 3;
            this.uiLabel1.Text = "颜色空间：";
            // 
            // cbSpace
            // 
            this.cbSpace.DropDownStyle = Sunny.UI.UIDropDownStyle.DropDownList;
            this.cbSpace.Location = new System.Drawing.Point(625, 9);
            this.cbSpace.Name = "cbSpace";
            this.cbSpace.Size = new System.Drawing.Size(130, 29);
            this.cbSpace.TabIndex = 4;
            this.cbSpace.SelectedIndexChanged += new System.EventHandler(this.cbSpace_SelectedIndexChanged);
            // 
            // bnCustom
            // 
            this.bnCustom.Location = new System.Drawing.Point(775, 6);
            this.bnCustom.Name = "bnCustom";
            this.bnCustom.Size = new System.Drawing.Size(90, 35);
            this.bnCustom.TabIndex = 5;
            this.bnCustom.Text = "混色";
            this.bnCustom.Click += new System.EventHandler(this.bnCustom_Click);
            // 
            // bnLDModel
            // 
            this.bnLDModel.Location = new System.Drawing.Point(875, 6);
            this.bnLDModel.Name = "bnLDModel";
            this.bnLDModel.Size = new System.Drawing.Size(100, 35);
            this.bnLDModel.TabIndex = 6;
            this.bnLDModel.Text = "LD模板";
            this.bnLDModel.Click += new System.EventHandler(this.bnLDModel_Click);
            // 
            // bnDeformModel
            // 
            this.bnDeformModel.Location = new System.Drawing.Point(985, 6);
            this.bnDeformModel.Name = "bnDeformModel";
            this.bnDeformModel.Size = new System.Drawing.Size(110, 35);
            this.bnDeformModel.TabIndex = 7;
            this.bnDeformModel.Text = "形变模板";
            this.bnDeformModel.Click += new System.EventHandler(this.bnDeformModel_Click);
            // 
            // bnSetModel
            // 
            this.bnSetModel.FillColor = System.Drawing.Color.FromArgb(220, 155, 40);
            this.bnSetModel.Location = new System.Drawing.Point(1105, 6);
            this.bnSetModel.Name = "bnSetModel";
            this.bnSetModel.RectColor = System.Drawing.Color.FromArgb(220, 155, 40);
            this.bnSetModel.Size = new System.Drawing.Size(140, 35);
            this.bnSetModel.Style = Sunny.UI.UIStyle.Orange;
            this.bnSetModel.StyleCustomMode = true;
            this.bnSetModel.TabIndex = 8;
            this.bnSetModel.Text = "设为模板料型";
            this.bnSetModel.Click += new System.EventHandler(this.bnSetModel_Click);
            // 
            // pnRight
            // 
            this.pnRight.Controls.Add(this.uiTabControl1);
            this.pnRight.Controls.Add(this.uiTabControl2);
            this.pnRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnRight.Location = new System.Drawing.Point(1271, 51);
            this.pnRight.Margin = new System.Windows.Forms.Padding(1);
            this.pnRight.Name = "pnRight";
            this.pnRight.Size = new System.Drawing.Size(428, 898);
            this.pnRight.TabIndex = 1;
            this.pnRight.Text = null;
            // 
            // uiTabControl1
            // 
            this.uiTabControl1.Controls.Add(this.tabPage1);
            this.uiTabControl1.Controls.Add(this.tabPage3);
            this.uiTabControl1.Controls.Add(this.tabPage7);
            this.uiTabControl1.Controls.Add(this.tabPage5);
            this.uiTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.uiTabControl1.ItemSize = new System.Drawing.Size(100, 36);
            this.uiTabControl1.Location = new System.Drawing.Point(0, 0);
            this.uiTabControl1.MainPage = "";
            this.uiTabControl1.MenuStyle = Sunny.UI.UIMenuStyle.Custom;
            this.uiTabControl1.Name = "uiTabControl1";
            this.uiTabControl1.SelectedIndex = 0;
            this.uiTabControl1.Size = new System.Drawing.Size(428, 443);
            this.uiTabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.uiTabControl1.TabIndex = 0;
            this.uiTabControl1.TabUnSelectedForeColor = System.Drawing.Color.FromArgb(240, 240, 240);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lblThreDown);
            this.tabPage1.Controls.Add(this.txtThreDown);
            this.tabPage1.Controls.Add(this.lblThreUp);
            this.tabPage1.Controls.Add(this.txtThreUp);
            this.tabPage1.Controls.Add(this.uiLabel3);
            this.tabPage1.Controls.Add(this.txtAreaDown);
            this.tabPage1.Controls.Add(this.uiLabel2);
            this.tabPage1.Controls.Add(this.txtAreaUp);
            this.tabPage1.Controls.Add(this.bnMagic);
            this.tabPage1.Controls.Add(this.lblSimilarity);
            this.tabPage1.Controls.Add(this.txtSimilarity);
            this.tabPage1.Controls.Add(this.bnAnyRegion);
            this.tabPage1.Controls.Add(this.bnRegionTranslate);
            this.tabPage1.Location = new System.Drawing.Point(0, 36);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(428, 407);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "阈值分割";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // lblThreDown
            // 
            this.lblThreDown.AutoSize = true;
            this.lblThreDown.Location = new System.Drawing.Point(10, 14);
            this.lblThreDown.Name = "lblThreDown";
            this.lblThreDown.TabIndex = 0;
            this.lblThreDown.Text = "阈值下限";
            // 
            // txtThreDown
            // 
            this.txtThreDown.Location = new System.Drawing.Point(110, 10);
            this.txtThreDown.Maximum = 255;
            this.txtThreDown.Minimum = 0;
            this.txtThreDown.Name = "txtThreDown";
            this.txtThreDown.Size = new System.Drawing.Size(160, 29);
            this.txtThreDown.TabIndex = 1;
            this.txtThreDown.Value = 0;
            // 
            // lblThreUp
            // 
            this.lblThreUp.AutoSize = true;
            this.lblThreUp.Location = new System.Drawing.Point(10, 54);
            this.lblThreUp.Name = "lblThreUp";
            this.lblThreUp.TabIndex = 2;
            this.lblThreUp.Text = "阈值上限";
            // 
            // txtThreUp
            // 
            this.txtThreUp.Location = new System.Drawing.Point(110, 50);
            this.txtThreUp.Maximum = 255;
            this.txtThreUp.Minimum = 0;
            this.txtThreUp.Name = "txtThreUp";
            this.txtThreUp.Size = new System.Drawing.Size(160, 29);
            this.txtThreUp.TabIndex = 3;
            this.txtThreUp.Value = 128;
            // 
            // uiLabel3
            // 
            this.uiLabel3.AutoSize = true;
            this.uiLabel3.Location = new System.Drawing.Point(10, 94);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.TabIndex = 4;
            this.uiLabel3.Text = "面积下限";
            // 
            // txtAreaDown
            // 
            this.txtAreaDown.Location = new System.Drawing.Point(110, 90);
            this.txtAreaDown.Maximum = 99999999;
            this.txtAreaDown.Minimum = 0;
            this.txtAreaDown.Name = "txtAreaDown";
            this.txtAreaDown.Size = new System.Drawing.Size(160, 29);
            this.txtAreaDown.TabIndex = 5;
            this.txtAreaDown.Value = 10;
            // 
            // uiLabel2
            // 
            this.uiLabel2.AutoSize = true;
            this.uiLabel2.Location = new System.Drawing.Point(10, 134);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.TabIndex = 6;
            this.uiLabel2.Text = "面积上限";
            // 
            // txtAreaUp
            // 
            this.txtAreaUp.Location = new System.Drawing.Point(110, 130);
            this.txtAreaUp.Maximum = 99999999;
            this.txtAreaUp.Minimum = 0;
            this.txtAreaUp.Name = "txtAreaUp";
            this.txtAreaUp.Size = new System.Drawing.Size(160, 29);
            this.txtAreaUp.TabIndex = 7;
            this.txtAreaUp.Value = 99999999;
            // 
            // bnMagic
            // 
            this.bnMagic.Location = new System.Drawing.Point(10, 180);
            this.bnMagic.Name = "bnMagic";
            this.bnMagic.Size = new System.Drawing.Size(110, 35);
            this.bnMagic.TabIndex = 8;
            this.bnMagic.Text = "魔术棒";
            this.bnMagic.Click += new System.EventHandler(this.bnMagic_Click);
            // 
            // lblSimilarity
            // 
            this.lblSimilarity.AutoSize = true;
            this.lblSimilarity.Location = new System.Drawing.Point(135, 187);
            this.lblSimilarity.Name = "lblSimilarity";
            this.lblSimilarity.TabIndex = 9;
            this.lblSimilarity.Text = "相似度";
            // 
            // txtSimilarity
            // 
            this.txtSimilarity.Location = new System.Drawing.Point(200, 183);
            this.txtSimilarity.Name = "txtSimilarity";
            this.txtSimilarity.Size = new System.Drawing.Size(80, 29);
            this.txtSimilarity.TabIndex = 10;
            this.txtSimilarity.Text = "10";
            // 
            // bnAnyRegion
            // 
            this.bnAnyRegion.Location = new System.Drawing.Point(10, 228);
            this.bnAnyRegion.Name = "bnAnyRegion";
            this.bnAnyRegion.Size = new System.Drawing.Size(110, 35);
            this.bnAnyRegion.TabIndex = 11;
            this.bnAnyRegion.Text = "任意区域";
            this.bnAnyRegion.Click += new System.EventHandler(this.bnAnyRegion_Click);
            // 
            // bnRegionTranslate
            // 
            this.bnRegionTranslate.Location = new System.Drawing.Point(130, 228);
            this.bnRegionTranslate.Name = "bnRegionTranslate";
            this.bnRegionTranslate.Size = new System.Drawing.Size(110, 35);
            this.bnRegionTranslate.TabIndex = 12;
            this.bnRegionTranslate.Text = "区域移动";
            this.bnRegionTranslate.Click += new System.EventHandler(this.bnRegionTranslate_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.bnPaint);
            this.tabPage3.Controls.Add(this.uiLabel7);
            this.tabPage3.Controls.Add(this.txtPaintRadius);
            this.tabPage3.Controls.Add(this.bnReduce);
            this.tabPage3.Controls.Add(this.uiLabel8);
            this.tabPage3.Controls.Add(this.txtReduceCircleRadius);
            this.tabPage3.Controls.Add(this.ckRect);
            this.tabPage3.Controls.Add(this.uiLabel9);
            this.tabPage3.Controls.Add(this.bnReduceRegion);
            this.tabPage3.Controls.Add(this.rbAdd);
            this.tabPage3.Controls.Add(this.rbSub);
            this.tabPage3.Controls.Add(this.bnClearSub);
            this.tabPage3.Location = new System.Drawing.Point(0, 36);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(428, 407);
            this.tabPage3.TabIndex = 1;
            this.tabPage3.Text = "画笔掩膜";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // bnPaint
            // 
            this.bnPaint.Location = new System.Drawing.Point(10, 10);
            this.bnPaint.Name = "bnPaint";
            this.bnPaint.Size = new System.Drawing.Size(100, 35);
            this.bnPaint.TabIndex = 0;
            this.bnPaint.Text = "画笔";
            this.bnPaint.Click += new System.EventHandler(this.bnPaint_Click);
            // 
            // uiLabel7
            // 
            this.uiLabel7.AutoSize = true;
            this.uiLabel7.Location = new System.Drawing.Point(125, 17);
            this.uiLabel7.Name = "uiLabel7";
            this.uiLabel7.TabIndex = 1;
            this.uiLabel7.Text = "半径";
            // 
            // txtPaintRadius
            // 
            this.txtPaintRadius.Location = new System.Drawing.Point(170, 13);
            this.txtPaintRadius.Name = "txtPaintRadius";
            this.txtPaintRadius.Size = new System.Drawing.Size(70, 29);
            this.txtPaintRadius.TabIndex = 2;
            this.txtPaintRadius.Text = "5";
            // 
            // bnReduce
            // 
            this.bnReduce.Location = new System.Drawing.Point(10, 55);
            this.bnReduce.Name = "bnReduce";
            this.bnReduce.Size = new System.Drawing.Size(100, 35);
            this.bnReduce.TabIndex = 3;
            this.bnReduce.Text = "橡皮擦";
            this.bnReduce.Click += new System.EventHandler(this.bnReduce_Click);
            // 
            // uiLabel8
            // 
            this.uiLabel8.AutoSize = true;
            this.uiLabel8.Location = new System.Drawing.Point(125, 62);
            this.uiLabel8.Name = "uiLabel8";
            this.uiLabel8.TabIndex = 4;
            this.uiLabel8.Text = "半径";
            // 
            // txtReduceCircleRadius
            // 
            this.txtReduceCircleRadius.Location = new System.Drawing.Point(170, 58);
            this.txtReduceCircleRadius.Name = "txtReduceCircleRadius";
            this.txtReduceCircleRadius.Size = new System.Drawing.Size(70, 29);
            this.txtReduceCircleRadius.TabIndex = 5;
            this.txtReduceCircleRadius.Text = "5";
            // 
            // ckRect
            // 
            this.ckRect.AutoSize = true;
            this.ckRect.Location = new System.Drawing.Point(255, 60);
            this.ckRect.Name = "ckRect";
            this.ckRect.TabIndex = 6;
            this.ckRect.Text = "矩形";
            this.ckRect.CheckedChanged += new System.EventHandler(this.ckRect_CheckedChanged);
            // 
            // uiLabel9
            // 
            this.uiLabel9.AutoSize = true;
            this.uiLabel9.Location = new System.Drawing.Point(10, 112);
            this.uiLabel9.Name = "uiLabel9";
            this.uiLabel9.TabIndex = 7;
            this.uiLabel9.Text = "掩膜（从分割结果中扣除）：";
            // 
            // bnReduceRegion
            // 
            this.bnReduceRegion.Location = new System.Drawing.Point(10, 140);
            this.bnReduceRegion.Name = "bnReduceRegion";
            this.bnReduceRegion.Size = new System.Drawing.Size(110, 35);
            this.bnReduceRegion.TabIndex = 8;
            this.bnReduceRegion.Text = "扣除掩膜";
            this.bnReduceRegion.Click += new System.EventHandler(this.bnReduceRegion_Click);
            // 
            // rbAdd
            // 
            this.rbAdd.Checked = true;
            this.rbAdd.Location = new System.Drawing.Point(135, 146);
            this.rbAdd.Name = "rbAdd";
            this.rbAdd.Size = new System.Drawing.Size(70, 24);
            this.rbAdd.TabIndex = 9;
            this.rbAdd.Text = "添加";
            // 
            // rbSub
            // 
            this.rbSub.Location = new System.Drawing.Point(215, 146);
            this.rbSub.Name = "rbSub";
            this.rbSub.Size = new System.Drawing.Size(70, 24);
            this.rbSub.TabIndex = 10;
            this.rbSub.Text = "去除";
            // 
            // bnClearSub
            // 
            this.bnClearSub.Location = new System.Drawing.Point(10, 185);
            this.bnClearSub.Name = "bnClearSub";
            this.bnClearSub.Size = new System.Drawing.Size(110, 35);
            this.bnClearSub.TabIndex = 11;
            this.bnClearSub.Text = "清除掩膜";
            this.bnClearSub.Click += new System.EventHandler(this.bnClearSub_Click);
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.rdRect);
            this.tabPage7.Controls.Add(this.rdCircle);
            this.tabPage7.Controls.Add(this.rdLine);
            this.tabPage7.Controls.Add(this.rdRect2);
            this.tabPage7.Controls.Add(this.bnDrawRegion);
            this.tabPage7.Controls.Add(this.bnDrawManual);
            this.tabPage7.Controls.Add(this.bnAdd);
            this.tabPage7.Controls.Add(this.bnSub);
            this.tabPage7.Location = new System.Drawing.Point(0, 36);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Size = new System.Drawing.Size(428, 407);
            this.tabPage7.TabIndex = 2;
            this.tabPage7.Text = "绘制区域";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // rdRect
            // 
            this.rdRect.Checked = true;
            this.rdRect.Location = new System.Drawing.Point(10, 14);
            this.rdRect.Name = "rdRect";
            this.rdRect.Size = new System.Drawing.Size(70, 24);
            this.rdRect.TabIndex = 0;
            this.rdRect.Text = "矩形";
            // 
            // rdCircle
            // 
            this.rdCircle.Location = new System.Drawing.Point(85, 14);
            this.rdCircle.Name = "rdCircle";
            this.rdCircle.Size = new System.Drawing.Size(50, 24);
            this.rdCircle.TabIndex = 1;
            this.rdCircle.Text = "圆";
            // 
            // rdLine
            // 
            this.rdLine.Location = new System.Drawing.Point(140, 14);
            this.rdLine.Name = "rdLine";
            this.rdLine.Size = new System.Drawing.Size(70, 24);
            this.rdLine.TabIndex = 2;
            this.rdLine.Text = "直线";
            // 
            // rdRect2
            // 
            this.rdRect2.Location = new System.Drawing.Point(215, 14);
            this.rdRect2.Name = "rdRect2";
            this.rdRect2.Size = new System.Drawing.Size(110, 24);
            this.rdRect2.TabIndex = 3;
            this.rdRect2.Text = "旋转矩形";
            // 
            // bnDrawRegion
            // 
            this.bnDrawRegion.Location = new System.Drawing.Point(10, 55);
            this.bnDrawRegion.Name = "bnDrawRegion";
            this.bnDrawRegion.Size = new System.Drawing.Size(110, 35);
            this.bnDrawRegion.TabIndex = 4;
            this.bnDrawRegion.Text = "绘制";
            this.bnDrawRegion.Click += new System.EventHandler(this.bnDrawRegion_Click);
            // 
            // bnDrawManual
            // 
            this.bnDrawManual.Location = new System.Drawing.Point(130, 55);
            this.bnDrawManual.Name = "bnDrawManual";
            this.bnDrawManual.Size = new System.Drawing.Size(110, 35);
            this.bnDrawManual.TabIndex = 5;
            this.bnDrawManual.Text = "拖拽ROI";
            this.bnDrawManual.Click += new System.EventHandler(this.bnDrawManual_Click);
            // 
            // bnAdd
            // 
            this.bnAdd.Location = new System.Drawing.Point(10, 100);
            this.bnAdd.Name = "bnAdd";
            this.bnAdd.Size = new System.Drawing.Size(110, 35);
            this.bnAdd.TabIndex = 6;
            this.bnAdd.Text = "添加";
            this.bnAdd.Click += new System.EventHandler(this.bnAdd_Click);
            // 
            // bnSub
            // 
            this.bnSub.Location = new System.Drawing.Point(130, 100);
            this.bnSub.Name = "bnSub";
            this.bnSub.Size = new System.Drawing.Size(110, 35);
            this.bnSub.TabIndex = 7;
            this.bnSub.Text = "扣除";
            this.bnSub.Click += new System.EventHandler(this.bnSub_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.ckSmooth);
            this.tabPage5.Controls.Add(this.txtSmooth);
            this.tabPage5.Controls.Add(this.ckSMReverse);
            this.tabPage5.Controls.Add(this.ckFill);
            this.tabPage5.Controls.Add(this.ckFillReverse);
            this.tabPage5.Controls.Add(this.ckFillArea);
            this.tabPage5.Controls.Add(this.txtFill);
            this.tabPage5.Controls.Add(this.ckDila);
            this.tabPage5.Controls.Add(this.txtDila);
            this.tabPage5.Controls.Add(this.ckDilaReverse);
            this.tabPage5.Controls.Add(this.ckEroOuter);
            this.tabPage5.Controls.Add(this.txtEroOuter);
            this.tabPage5.Controls.Add(this.ckEroReverse);
            this.tabPage5.Controls.Add(this.ckEroInner);
            this.tabPage5.Controls.Add(this.txtEroInner);
            this.tabPage5.Controls.Add(this.bnProcSeleRegion);
            this.tabPage5.Controls.Add(this.bnAddPreRegion);
            this.tabPage5.Location = new System.Drawing.Point(0, 36);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(428, 407);
            this.tabPage5.TabIndex = 3;
            this.tabPage5.Text = "区域处理";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // ckSmooth
            // 
            this.ckSmooth.AutoSize = true;
            this.ckSmooth.Location = new System.Drawing.Point(10, 12);
            this.ckSmooth.Name = "ckSmooth";
            this.ckSmooth.TabIndex = 0;
            this.ckSmooth.Text = "平滑";
            // 
            // txtSmooth
            // 
            this.txtSmooth.Location = new System.Drawing.Point(130, 10);
            this.txtSmooth.Name = "txtSmooth";
            this.txtSmooth.Size = new System.Drawing.Size(70, 29);
            this.txtSmooth.TabIndex = 1;
            this.txtSmooth.Text = "2";
            // 
            // ckSMReverse
            // 
            this.ckSMReverse.AutoSize = true;
            this.ckSMReverse.Location = new System.Drawing.Point(215, 12);
            this.ckSMReverse.Name = "ckSMReverse";
            this.ckSMReverse.TabIndex = 2;
            this.ckSMReverse.Text = "取反";
            // 
            // ckFill
            // 
            this.ckFill.AutoSize = true;
            this.ckFill.Location = new System.Drawing.Point(10, 50);
            this.ckFill.Name = "ckFill";
            this.ckFill.TabIndex = 3;
            this.ckFill.Text = "填充";
            // 
            // ckFillReverse
            // 
            this.ckFillReverse.AutoSize = true;
            this.ckFillReverse.Location = new System.Drawing.Point(215, 50);
            this.ckFillReverse.Name = "ckFillReverse";
            this.ckFillReverse.TabIndex = 4;
            this.ckFillReverse.Text = "取反";
            // 
            // ckFillArea
            // 
            this.ckFillArea.AutoSize = true;
            this.ckFillArea.Location = new System.Drawing.Point(10, 88);
            this.ckFillArea.Name = "ckFillArea";
            this.ckFillArea.TabIndex = 5;
            this.ckFillArea.Text = "按面积填充";
            // 
            // txtFill
            // 
            this.txtFill.Location = new System.Drawing.Point(130, 86);
            this.txtFill.Name = "txtFill";
            this.txtFill.Size = new System.Drawing.Size(70, 29);
            this.txtFill.TabIndex = 6;
            this.txtFill.Text = "100";
            // 
            // ckDila
            // 
            this.ckDila.AutoSize = true;
            this.ckDila.Location = new System.Drawing.Point(10, 126);
            this.ckDila.Name = "ckDila";
            this.ckDila.TabIndex = 7;
            this.ckDila.Text = "膨胀";
            // 
            // txtDila
            // 
            this.txtDila.Location = new System.Drawing.Point(130, 124);
            this.txtDila.Name = "txtDila";
            this.txtDila.Size = new System.Drawing.Size(70, 29);
            this.txtDila.TabIndex = 8;
            this.txtDila.Text = "2";
            // 
            // ckDilaReverse
            // 
            this.ckDilaReverse.AutoSize = true;
            this.ckDilaReverse.Location = new System.Drawing.Point(215, 126);
            this.ckDilaReverse.Name = "ckDilaReverse";
            this.ckDilaReverse.TabIndex = 9;
            this.ckDilaReverse.Text = "取反";
            // 
            // ckEroOuter
            // 
            this.ckEroOuter.AutoSize = true;
            this.ckEroOuter.Location = new System.Drawing.Point(10, 164);
            this.ckEroOuter.Name = "ckEroOuter";
            this.ckEroOuter.TabIndex = 10;
            this.ckEroOuter.Text = "外腐蚀";
            // 
            // txtEroOuter
            // 
            this.txtEroOuter.Location = new System.Drawing.Point(130, 162);
            this.txtEroOuter.Name = "txtEroOuter";
            this.txtEroOuter.Size = new System.Drawing.Size(70, 29);
            this.txtEroOuter.TabIndex = 11;
            this.txtEroOuter.Text = "2";
            // 
            // ckEroReverse
            // 
            this.ckEroReverse.AutoSize = true;
            this.ckEroReverse.Location = new System.Drawing.Point(215, 164);
            this.ckEroReverse.Name = "ckEroReverse";
            this.ckEroReverse.TabIndex = 12;
            this.ckEroReverse.Text = "取反";
            // 
            // ckEroInner
            // 
            this.ckEroInner.AutoSize = true;
            this.ckEroInner.Location = new System.Drawing.Point(10, 202);
            this.ckEroInner.Name = "ckEroInner";
            this.ckEroInner.TabIndex = 13;
            this.ckEroInner.Text = "内腐蚀";
            // 
            // txtEroInner
            // 
            this.txtEroInner.Location = new System.Drawing.Point(130, 200);
            this.txtEroInner.Name = "txtEroInner";
            this.txtEroInner.Size = new System.Drawing.Size(70, 29);
            this.txtEroInner.TabIndex = 14;
            this.txtEroInner.Text = "2";
            // 
            // bnProcSeleRegion
            // 
            this.bnProcSeleRegion.Enabled = false;
            this.bnProcSeleRegion.Location = new System.Drawing.Point(10, 250);
            this.bnProcSeleRegion.Name = "bnProcSeleRegion";
            this.bnProcSeleRegion.Size = new System.Drawing.Size(120, 35);
            this.bnProcSeleRegion.TabIndex = 15;
            this.bnProcSeleRegion.Text = "处理选中";
            this.bnProcSeleRegion.Click += new System.EventHandler(this.bnProcSeleRegion_Click);
            // 
            // bnAddPreRegion
            // 
            this.bnAddPreRegion.Enabled = false;
            this.bnAddPreRegion.Location = new System.Drawing.Point(140, 250);
            this.bnAddPreRegion.Name = "bnAddPreRegion";
            this.bnAddPreRegion.Size = new System.Drawing.Size(120, 35);
            this.bnAddPreRegion.TabIndex = 16;
            this.bnAddPreRegion.Text = "采用结果";
            this.bnAddPreRegion.Click += new System.EventHandler(this.bnAddPreRegion_Click);
            // 
            // uiTabControl2
            // 
            this.uiTabControl2.Controls.Add(this.tabPage2);
            this.uiTabControl2.Controls.Add(this.tabPage4);
            this.uiTabControl2.Controls.Add(this.tabPage6);
            this.uiTabControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.uiTabControl2.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.uiTabControl2.ItemSize = new System.Drawing.Size(100, 36);
            this.uiTabControl2.Location = new System.Drawing.Point(0, 443);
            this.uiTabControl2.MainPage = "";
            this.uiTabControl2.MenuStyle = Sunny.UI.UIMenuStyle.Custom;
            this.uiTabControl2.Name = "uiTabControl2";
            this.uiTabControl2.SelectedIndex = 0;
            this.uiTabControl2.Size = new System.Drawing.Size(428, 455);
            this.uiTabControl2.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.uiTabControl2.TabIndex = 1;
            this.uiTabControl2.TabUnSelectedForeColor = System.Drawing.Color.FromArgb(240, 240, 240);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.bnAddProcRegions);
            this.tabPage2.Controls.Add(this.tvProcRegions);
            this.tabPage2.Location = new System.Drawing.Point(0, 36);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(428, 419);
            this.tabPage2.TabIndex = 0;
            this.tabPage2.Text = "分割结果";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // bnAddProcRegions
            // 
            this.bnAddProcRegions.Enabled = false;
            this.bnAddProcRegions.Location = new System.Drawing.Point(8, 8);
            this.bnAddProcRegions.Name = "bnAddProcRegions";
            this.bnAddProcRegions.Size = new System.Drawing.Size(120, 35);
            this.bnAddProcRegions.TabIndex = 0;
            this.bnAddProcRegions.Text = "列出区域";
            this.bnAddProcRegions.Click += new System.EventHandler(this.bnAddProcRegions_Click);
            // 
            // tvProcRegions
            // 
            this.tvProcRegions.CheckBoxes = true;
            this.tvProcRegions.Location = new System.Drawing.Point(8, 50);
            this.tvProcRegions.Name = "tvProcRegions";
            this.tvProcRegions.Size = new System.Drawing.Size(396, 350);
            this.tvProcRegions.TabIndex = 1;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.bnRefresh);
            this.tabPage4.Controls.Add(this.bnAddRegion);
            this.tabPage4.Controls.Add(this.bnRead);
            this.tabPage4.Controls.Add(this.bnImport);
            this.tabPage4.Controls.Add(this.tvRegions);
            this.tabPage4.Controls.Add(this.bnSaveRegion);
            this.tabPage4.Controls.Add(this.bnSaveLaser);
            this.tabPage4.Controls.Add(this.ckChangeRegion);
            this.tabPage4.Controls.Add(this.uiLabel16);
            this.tabPage4.Controls.Add(this.txtLength1);
            this.tabPage4.Controls.Add(this.uiLabel17);
            this.tabPage4.Controls.Add(this.txtLength2);
            this.tabPage4.Location = new System.Drawing.Point(0, 36);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(428, 419);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "检测区域";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // bnRefresh
            // 
            this.bnRefresh.Location = new System.Drawing.Point(8, 8);
            this.bnRefresh.Name = "bnRefresh";
            this.bnRefresh.Size = new System.Drawing.Size(80, 35);
            this.bnRefresh.TabIndex = 0;
            this.bnRefresh.Text = "刷新";
            this.bnRefresh.Click += new System.EventHandler(this.bnRefresh_Click);
            // 
            // bnAddRegion
            // 
            this.bnAddRegion.Location = new System.Drawing.Point(92, 8);
            this.bnAddRegion.Name = "bnAddRegion";
            this.bnAddRegion.Size = new System.Drawing.Size(100, 35);
            this.bnAddRegion.TabIndex = 1;
            this.bnAddRegion.Text = "添加区域";
            this.bnAddRegion.Click += new System.EventHandler(this.bnAddRegion_Click);
            // 
            // bnRead
            // 
            this.bnRead.Location = new System.Drawing.Point(196, 8);
            this.bnRead.Name = "bnRead";
            this.bnRead.Size = new System.Drawing.Size(100, 35);
            this.bnRead.TabIndex = 2;
            this.bnRead.Text = "读取区域";
            this.bnRead.Click += new System.EventHandler(this.bnRead_Click);
            // 
            // bnImport
            // 
            this.bnImport.Location = new System.Drawing.Point(300, 8);
            this.bnImport.Name = "bnImport";
            this.bnImport.Size = new System.Drawing.Size(104, 35);
            this.bnImport.TabIndex = 3;
            this.bnImport.Text = "导入模板图";
            this.bnImport.Click += new System.EventHandler(this.bnImport_Click);
            // 
            // tvRegions
            // 
            this.tvRegions.CheckBoxes = true;
            this.tvRegions.Location = new System.Drawing.Point(8, 50);
            this.tvRegions.Name = "tvRegions";
            this.tvRegions.Size = new System.Drawing.Size(396, 230);
            this.tvRegions.TabIndex = 4;
            this.tvRegions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRegions_AfterSelect);
            // 
            // bnSaveRegion
            // 
            this.bnSaveRegion.Enabled = false;
            this.bnSaveRegion.Location = new System.Drawing.Point(8, 290);
            this.bnSaveRegion.Name = "bnSaveRegion";
            this.bnSaveRegion.Size = new System.Drawing.Size(120, 35);
            this.bnSaveRegion.TabIndex = 5;
            this.bnSaveRegion.Text = "保存区域";
            this.bnSaveRegion.Click += new System.EventHandler(this.bnSaveRegion_Click);
            // 
            // bnSaveLaser
            // 
            this.bnSaveLaser.Location = new System.Drawing.Point(136, 290);
            this.bnSaveLaser.Name = "bnSaveLaser";
            this.bnSaveLaser.Size = new System.Drawing.Size(140, 35);
            this.bnSaveLaser.TabIndex = 6;
            this.bnSaveLaser.Text = "保存激光区域";
            this.bnSaveLaser.Click += new System.EventHandler(this.bnSaveLaser_Click);
            // 
            // ckChangeRegion
            // 
            this.ckChangeRegion.AutoSize = true;
            this.ckChangeRegion.Location = new System.Drawing.Point(8, 340);
            this.ckChangeRegion.Name = "ckChangeRegion";
            this.ckChangeRegion.TabIndex = 7;
            this.ckChangeRegion.Text = "保存为矩形";
            // 
            // uiLabel16
            // 
            this.uiLabel16.AutoSize = true;
            this.uiLabel16.Location = new System.Drawing.Point(130, 340);
            this.uiLabel16.Name = "uiLabel16";
            this.uiLabel16.TabIndex = 8;
            this.uiLabel16.Text = "高";
            // 
            // txtLength1
            // 
            this.txtLength1.Location = new System.Drawing.Point(158, 336);
            this.txtLength1.Name = "txtLength1";
            this.txtLength1.Size = new System.Drawing.Size(70, 29);
            this.txtLength1.TabIndex = 9;
            this.txtLength1.Text = "50";
            // 
            // uiLabel17
            // 
            this.uiLabel17.AutoSize = true;
            this.uiLabel17.Location = new System.Drawing.Point(240, 340);
            this.uiLabel17.Name = "uiLabel17";
            this.uiLabel17.TabIndex = 10;
            this.uiLabel17.Text = "宽";
            // 
            // txtLength2
            // 
            this.txtLength2.Location = new System.Drawing.Point(268, 336);
            this.txtLength2.Name = "txtLength2";
            this.txtLength2.Size = new System.Drawing.Size(70, 29);
            this.txtLength2.TabIndex = 11;
            this.txtLength2.Text = "50";
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.lblRow);
            this.tabPage6.Controls.Add(this.txtRow);
            this.tabPage6.Controls.Add(this.lblCol);
            this.tabPage6.Controls.Add(this.txtCol);
            this.tabPage6.Controls.Add(this.lblAngle);
            this.tabPage6.Controls.Add(this.txtAngle);
            this.tabPage6.Controls.Add(this.uiLabel15);
            this.tabPage6.Controls.Add(this.txtChipCount);
            this.tabPage6.Controls.Add(this.bnCalCenter);
            this.tabPage6.Controls.Add(this.bnSave);
            this.tabPage6.Controls.Add(this.bnCheck);
            this.tabPage6.Controls.Add(this.ckShowMatchLocal);
            this.tabPage6.Location = new System.Drawing.Point(0, 36);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Size = new System.Drawing.Size(428, 419);
            this.tabPage6.TabIndex = 2;
            this.tabPage6.Text = "基准位置";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // lblRow
            // 
            this.lblRow.AutoSize = true;
            this.lblRow.Location = new System.Drawing.Point(10, 15);
            this.lblRow.Name = "lblRow";
            this.lblRow.TabIndex = 0;
            this.lblRow.Text = "行：";
            // 
            // txtRow
            // 
            this.txtRow.Location = new System.Drawing.Point(90, 12);
            this.txtRow.Name = "txtRow";
            this.txtRow.Size = new System.Drawing.Size(160, 29);
            this.txtRow.TabIndex = 1;
            this.txtRow.Text = "0";
            // 
            // lblCol
            // 
            this.lblCol.AutoSize = true;
            this.lblCol.Location = new System.Drawing.Point(10, 55);
            this.lblCol.Name = "lblCol";
            this.lblCol.TabIndex = 2;
            this.lblCol.Text = "列：";
            // 
            // txtCol
            // 
            this.txtCol.Location = new System.Drawing.Point(90, 52);
            this.txtCol.Name = "txtCol";
            this.txtCol.Size = new System.Drawing.Size(160, 29);
            this.txtCol.TabIndex = 3;
            this.txtCol.Text = "0";
            // 
            // lblAngle
            // 
            this.lblAngle.AutoSize = true;
            this.lblAngle.Location = new System.Drawing.Point(10, 95);
            this.lblAngle.Name = "lblAngle";
            this.lblAngle.TabIndex = 4;
            this.lblAngle.Text = "角度：";
            // 
            // txtAngle
            // 
            this.txtAngle.Location = new System.Drawing.Point(90, 92);
            this.txtAngle.Name = "txtAngle";
            this.txtAngle.Size = new System.Drawing.Size(160, 29);
            this.txtAngle.TabIndex = 5;
            this.txtAngle.Text = "0";
            // 
            // uiLabel15
            // 
            this.uiLabel15.AutoSize = true;
            this.uiLabel15.Location = new System.Drawing.Point(10, 135);
            this.uiLabel15.Name = "uiLabel15";
            this.uiLabel15.TabIndex = 6;
            this.uiLabel15.Text = "芯片数：";
            // 
            // txtChipCount
            // 
            this.txtChipCount.Location = new System.Drawing.Point(90, 132);
            this.txtChipCount.Name = "txtChipCount";
            this.txtChipCount.Size = new System.Drawing.Size(160, 29);
            this.txtChipCount.TabIndex = 7;
            this.txtChipCount.Text = "0";
            // 
            // bnCalCenter
            // 
            this.bnCalCenter.Location = new System.Drawing.Point(10, 175);
            this.bnCalCenter.Name = "bnCalCenter";
            this.bnCalCenter.Size = new System.Drawing.Size(120, 35);
            this.bnCalCenter.TabIndex = 8;
            this.bnCalCenter.Text = "计算重心";
            this.bnCalCenter.Click += new System.EventHandler(this.bnCalCenter_Click);
            // 
            // bnSave
            // 
            this.bnSave.FillColor = System.Drawing.Color.FromArgb(220, 155, 40);
            this.bnSave.Location = new System.Drawing.Point(140, 175);
            this.bnSave.Name = "bnSave";
            this.bnSave.RectColor = System.Drawing.Color.FromArgb(220, 155, 40);
            this.bnSave.Size = new System.Drawing.Size(120, 35);
            this.bnSave.Style = Sunny.UI.UIStyle.Orange;
            this.bnSave.StyleCustomMode = true;
            this.bnSave.TabIndex = 9;
            this.bnSave.Text = "保存参数";
            this.bnSave.Click += new System.EventHandler(this.bnSave_Click);
            // 
            // bnCheck
            // 
            this.bnCheck.Location = new System.Drawing.Point(270, 175);
            this.bnCheck.Name = "bnCheck";
            this.bnCheck.Size = new System.Drawing.Size(90, 35);
            this.bnCheck.TabIndex = 10;
            this.bnCheck.Text = "自检";
            this.bnCheck.Click += new System.EventHandler(this.bnCheck_Click);
            // 
            // ckShowMatchLocal
            // 
            this.ckShowMatchLocal.AutoSize = true;
            this.ckShowMatchLocal.Location = new System.Drawing.Point(10, 225);
            this.ckShowMatchLocal.Name = "ckShowMatchLocal";
            this.ckShowMatchLocal.TabIndex = 11;
            this.ckShowMatchLocal.Text = "匹配位置显示";
            this.ckShowMatchLocal.CheckedChanged += new System.EventHandler(this.ckShowMatchLocal_CheckedChanged);
            // 
            // tt
            // 
            this.tt.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.tt.ForeColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.tt.OwnerDraw = true;
            // 
            // PanelRegionSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutAll);
            this.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PanelRegionSet";
            this.Size = new System.Drawing.Size(1700, 950);
            this.tableLayoutAll.ResumeLayout(false);
            this.pnUp.ResumeLayout(false);
            this.pnUp.PerformLayout();
            this.tabChannels.ResumeLayout(false);
            this.pnRight.ResumeLayout(false);
            this.uiTabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.uiTabControl2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
