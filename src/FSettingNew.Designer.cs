namespace Brivono.Algorithm.SolidWelding.UI
{
    partial class FSettingNew
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSettingNew));
            this.StepCrumb = new Sunny.UI.UIBreadcrumb();
            this.tableLayoutAll = new System.Windows.Forms.TableLayoutPanel();
            this.uiLabel1 = new Sunny.UI.UILabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tvProduct = new Sunny.UI.UIListBox();
            this.uiPanel1 = new Sunny.UI.UIPanel();
            this.bnCommit = new Sunny.UI.UIButton();
            this.bnExport = new Sunny.UI.UIButton();
            this.bnImport = new Sunny.UI.UIButton();
            this.bnSetModel = new Sunny.UI.UIButton();
            this.bnSetParam = new Sunny.UI.UIButton();
            this.tt = new Sunny.UI.UIToolTip(this.components);
            this.tableLayoutAll.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.uiPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // StepCrumb
            // 
            this.StepCrumb.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.StepCrumb.ItemIndex = 0;
            this.StepCrumb.Items.AddRange(new object[] {
            "第1步模板制作",
            "第2步Mark制作",
            "第3步旋转角度",
            "第4步区域绘制",
            "第5步调参测试"});
            this.StepCrumb.ItemWidth = 255;
            this.StepCrumb.Location = new System.Drawing.Point(203, 3);
            this.StepCrumb.MinimumSize = new System.Drawing.Size(1, 1);
            this.StepCrumb.Name = "StepCrumb";
            this.StepCrumb.Size = new System.Drawing.Size(1694, 44);
            this.StepCrumb.TabIndex = 2;
            this.StepCrumb.Text = "uiBreadcrumb1";
            this.StepCrumb.ItemIndexChanged += new Sunny.UI.UIBreadcrumb.OnValueChanged(this.StepCrumb_ItemIndexChanged);
            // 
            // tableLayoutAll
            // 
            this.tableLayoutAll.ColumnCount = 2;
            this.tableLayoutAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutAll.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutAll.Controls.Add(this.StepCrumb, 1, 0);
            this.tableLayoutAll.Controls.Add(this.uiLabel1, 0, 0);
            this.tableLayoutAll.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutAll.Location = new System.Drawing.Point(0, 35);
            this.tableLayoutAll.Name = "tableLayoutAll";
            this.tableLayoutAll.RowCount = 2;
            this.tableLayoutAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutAll.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutAll.Size = new System.Drawing.Size(1900, 1005);
            this.tableLayoutAll.TabIndex = 3;
            // 
            // uiLabel1
            // 
            this.uiLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiLabel1.Font = new System.Drawing.Font("微软雅黑", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.uiLabel1.Location = new System.Drawing.Point(3, 0);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(194, 50);
            this.uiLabel1.TabIndex = 3;
            this.uiLabel1.Text = "档案列表";
            this.uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tvProduct, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.uiPanel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 50);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 213F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(200, 955);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // tvProduct
            // 
            this.tvProduct.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvProduct.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tvProduct.FormatString = "";
            this.tvProduct.ItemSelectForeColor = System.Drawing.Color.FromArgb(235, 243, 255);
            this.tvProduct.Location = new System.Drawing.Point(4, 5);
            this.tvProduct.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tvProduct.MinimumSize = new System.Drawing.Size(1, 1);
            this.tvProduct.Name = "tvProduct";
            this.tvProduct.Padding = new System.Windows.Forms.Padding(2);
            this.tvProduct.Size = new System.Drawing.Size(192, 732);
            this.tvProduct.TabIndex = 5;
            this.tvProduct.Text = null;
            this.tvProduct.SelectedIndexChanged += new System.EventHandler(this.tvProduct_SelectedIndexChanged);
            // 
            // uiPanel1
            // 
            this.uiPanel1.Controls.Add(this.bnCommit);
            this.uiPanel1.Controls.Add(this.bnExport);
            this.uiPanel1.Controls.Add(this.bnImport);
            this.uiPanel1.Controls.Add(this.bnSetModel);
            this.uiPanel1.Controls.Add(this.bnSetParam);
            this.uiPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiPanel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.uiPanel1.Location = new System.Drawing.Point(4, 747);
            this.uiPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiPanel1.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiPanel1.Name = "uiPanel1";
            this.uiPanel1.Size = new System.Drawing.Size(192, 203);
            this.uiPanel1.TabIndex = 5;
            this.uiPanel1.Text = null;
            this.uiPanel1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bnCommit
            // 
            this.bnCommit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bnCommit.FillColor = System.Drawing.Color.FromArgb(110, 190, 40);
            this.bnCommit.FillHoverColor = System.Drawing.Color.FromArgb(136, 202, 81);
            this.bnCommit.FillPressColor = System.Drawing.Color.FromArgb(100, 168, 35);
            this.bnCommit.FillSelectedColor = System.Drawing.Color.FromArgb(100, 168, 35);
            this.bnCommit.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.bnCommit.Location = new System.Drawing.Point(34, 112);
            this.bnCommit.MinimumSize = new System.Drawing.Size(1, 1);
            this.bnCommit.Name = "bnCommit";
            this.bnCommit.RectColor = System.Drawing.Color.FromArgb(110, 190, 40);
            this.bnCommit.RectHoverColor = System.Drawing.Color.FromArgb(136, 202, 81);
            this.bnCommit.RectPressColor = System.Drawing.Color.FromArgb(100, 168, 35);
            this.bnCommit.RectSelectedColor = System.Drawing.Color.FromArgb(100, 168, 35);
            this.bnCommit.ShowFocusLine = true;
            this.bnCommit.Size = new System.Drawing.Size(131, 37);
            this.bnCommit.Style = Sunny.UI.UIStyle.Green;
            this.bnCommit.StyleCustomMode = true;
            this.bnCommit.TabIndex = 106;
            this.bnCommit.Text = "上传更新参数";
            this.bnCommit.Click += new System.EventHandler(this.bnCommit_Click);
            // 
            // bnExport
            // 
            this.bnExport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bnExport.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.bnExport.ForeSelectedColor = System.Drawing.Color.Empty;
            this.bnExport.Location = new System.Drawing.Point(99, 163);
            this.bnExport.MinimumSize = new System.Drawing.Size(1, 1);
            this.bnExport.Name = "bnExport";
            this.bnExport.RectSelectedColor = System.Drawing.Color.Empty;
            this.bnExport.ShowFocusLine = true;
            this.bnExport.Size = new System.Drawing.Size(79, 37);
            this.bnExport.StyleCustomMode = true;
            this.bnExport.TabIndex = 105;
            this.bnExport.Text = "导出料型";
            this.bnExport.Click += new System.EventHandler(this.bnExport_Click);
            // 
            // bnImport
            // 
            this.bnImport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bnImport.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.bnImport.ForeSelectedColor = System.Drawing.Color.Empty;
            this.bnImport.Location = new System.Drawing.Point(14, 163);
            this.bnImport.MinimumSize = new System.Drawing.Size(1, 1);
            this.bnImport.Name = "bnImport";
            this.bnImport.RectSelectedColor = System.Drawing.Color.Empty;
            this.bnImport.ShowFocusLine = true;
            this.bnImport.Size = new System.Drawing.Size(79, 37);
            this.bnImport.StyleCustomMode = true;
            this.bnImport.TabIndex = 104;
            this.bnImport.Text = "导入料型";
            this.bnImport.Click += new System.EventHandler(this.bnImport_Click);
            // 
            // bnSetModel
            // 
            this.bnSetModel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bnSetModel.FillColor = System.Drawing.Color.FromArgb(220, 155, 40);
            this.bnSetModel.FillHoverColor = System.Drawing.Color.FromArgb(223, 174, 86);
            this.bnSetModel.FillPressColor = System.Drawing.Color.FromArgb(192, 137, 43);
            this.bnSetModel.FillSelectedColor = System.Drawing.Color.FromArgb(192, 137, 43);
            this.bnSetModel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.bnSetModel.Location = new System.Drawing.Point(34, 61);
            this.bnSetModel.MinimumSize = new System.Drawing.Size(1, 1);
            this.bnSetModel.Name = "bnSetModel";
            this.bnSetModel.RectColor = System.Drawing.Color.FromArgb(220, 155, 40);
            this.bnSetModel.RectHoverColor = System.Drawing.Color.FromArgb(223, 174, 86);
            this.bnSetModel.RectPressColor = System.Drawing.Color.FromArgb(192, 137, 43);
            this.bnSetModel.RectSelectedColor = System.Drawing.Color.FromArgb(192, 137, 43);
            this.bnSetModel.ShowFocusLine = true;
            this.bnSetModel.Size = new System.Drawing.Size(131, 37);
            this.bnSetModel.Style = Sunny.UI.UIStyle.Orange;
            this.bnSetModel.StyleCustomMode = true;
            this.bnSetModel.TabIndex = 101;
            this.bnSetModel.Text = "设为模板料型";
            this.bnSetModel.Click += new System.EventHandler(this.bnSetModel_Click);
            // 
            // bnSetParam
            // 
            this.bnSetParam.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bnSetParam.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.bnSetParam.ForeSelectedColor = System.Drawing.Color.Empty;
            this.bnSetParam.Location = new System.Drawing.Point(34, 12);
            this.bnSetParam.MinimumSize = new System.Drawing.Size(1, 1);
            this.bnSetParam.Name = "bnSetParam";
            this.bnSetParam.RectSelectedColor = System.Drawing.Color.Empty;
            this.bnSetParam.ShowFocusLine = true;
            this.bnSetParam.Size = new System.Drawing.Size(131, 37);
            this.bnSetParam.StyleCustomMode = true;
            this.bnSetParam.TabIndex = 100;
            this.bnSetParam.Text = "调参选中料型";
            this.bnSetParam.Click += new System.EventHandler(this.bnSetParam_Click);
            // 
            // tt
            // 
            this.tt.BackColor = System.Drawing.Color.FromArgb(54, 54, 54);
            this.tt.ForeColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.tt.OwnerDraw = true;
            // 
            // FSettingNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1900, 1040);
            this.Controls.Add(this.tableLayoutAll);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FSettingNew";
            this.Text = "FSettingNew";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FSettingNew_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FSettingNew_FormClosed);
            this.SizeChanged += new System.EventHandler(this.FSettingNew_SizeChanged);
            this.Resize += new System.EventHandler(this.FSettingNew_Resize);
            this.tableLayoutAll.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.uiPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Sunny.UI.UIBreadcrumb StepCrumb;
        private System.Windows.Forms.TableLayoutPanel tableLayoutAll;
        private Sunny.UI.UILabel uiLabel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Sunny.UI.UIListBox tvProduct;
        private Sunny.UI.UIPanel uiPanel1;
        private Sunny.UI.UIButton bnSetParam;
        private Sunny.UI.UIButton bnSetModel;
        private Sunny.UI.UIButton bnExport;
        private Sunny.UI.UIButton bnImport;
        private Sunny.UI.UIButton bnCommit;
        private Sunny.UI.UIToolTip tt;
    }
}
