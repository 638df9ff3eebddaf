namespace Brivono.Algorithm.SolidWelding.UI
{
    partial class FCustomRGB
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tableLayoutMain = new System.Windows.Forms.TableLayoutPanel();
            pnUp = new Sunny.UI.UIPanel();
            numB = new Sunny.UI.UIDoubleUpDown();
            numG = new Sunny.UI.UIDoubleUpDown();
            numR = new Sunny.UI.UIDoubleUpDown();
            uiLabel2 = new Sunny.UI.UILabel();
            uiLabel1 = new Sunny.UI.UILabel();
            lblR = new Sunny.UI.UILabel();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            tableLayoutMain.SuspendLayout();
            pnUp.SuspendLayout();
            base.SuspendLayout();
            // 
            // tableLayoutMain
            // 
            tableLayoutMain.ColumnCount = 2;
            tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 300F));
            tableLayoutMain.Controls.Add(pnUp, 1, 0);
            tableLayoutMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutMain.Location = new System.Drawing.Point(0, 35);
            tableLayoutMain.Name = "tableLayoutMain";
            tableLayoutMain.RowCount = 1;
            tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutMain.Size = new System.Drawing.Size(1131, 586);
            tableLayoutMain.TabIndex = 0;
            // 
            // pnUp
            // 
            pnUp.Controls.Add(numB);
            pnUp.Controls.Add(numG);
            pnUp.Controls.Add(numR);
            pnUp.Controls.Add(uiLabel2);
            pnUp.Controls.Add(uiLabel1);
            pnUp.Controls.Add(lblR);
            pnUp.Dock = System.Windows.Forms.DockStyle.Fill;
            pnUp.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            pnUp.Location = new System.Drawing.Point(832, 1);
            pnUp.Margin = new System.Windows.Forms.Padding(1);
            pnUp.MinimumSize = new System.Drawing.Size(1, 1);
            pnUp.Name = "pnUp";
            pnUp.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            pnUp.Size = new System.Drawing.Size(298, 584);
            pnUp.TabIndex = 1;
            pnUp.Text = null;
            pnUp.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numB
            // 
            numB.Decimal = 2;
            numB.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            numB.Location = new System.Drawing.Point(107, 320);
            numB.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            numB.Maximum = 10D;
            numB.Minimum = -10D;
            numB.MinimumSize = new System.Drawing.Size(100, 0);
            numB.Name = "numB";
            numB.Size = new System.Drawing.Size(147, 29);
            numB.TabIndex = 41;
            numB.Text = "uiDoubleUpDown3";
            numB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            numB.Value = 1D;
            // 
            // numG
            // 
            numG.Decimal = 2;
            numG.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            numG.Location = new System.Drawing.Point(107, 260);
            numG.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            numG.Maximum = 10D;
            numG.Minimum = -10D;
            numG.MinimumSize = new System.Drawing.Size(100, 0);
            numG.Name = "numG";
            numG.Size = new System.Drawing.Size(147, 29);
            numG.TabIndex = 40;
            numG.Text = "uiDoubleUpDown2";
            numG.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            numG.Value = 1D;
            // 
            // numR
            // 
            numR.Decimal = 2;
            numR.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            numR.Location = new System.Drawing.Point(107, 205);
            numR.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            numR.Maximum = 10D;
            numR.Minimum = -10D;
            numR.MinimumSize = new System.Drawing.Size(100, 0);
            numR.Name = "numR";
            numR.Size = new System.Drawing.Size(147, 29);
            numR.TabIndex = 39;
            numR.Text = "uiDoubleUpDown1";
            numR.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            numR.Value = 1D;
            // 
            // uiLabel2
            // 
            uiLabel2.AutoSize = true;
            uiLabel2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            uiLabel2.Location = new System.Drawing.Point(3, 321);
            uiLabel2.Name = "uiLabel2";
            uiLabel2.Size = new System.Drawing.Size(97, 22);
            uiLabel2.TabIndex = 38;
            uiLabel2.Text = "：通道蓝(B)";
            uiLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiLabel1
            // 
            uiLabel1.AutoSize = true;
            uiLabel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            uiLabel1.Location = new System.Drawing.Point(3, 263);
            uiLabel1.Name = "uiLabel1";
            uiLabel1.Size = new System.Drawing.Size(98, 22);
            uiLabel1.TabIndex = 37;
            uiLabel1.Text = "：通道绿(G)";
            uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblR
            // 
            lblR.AutoSize = true;
            lblR.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblR.Location = new System.Drawing.Point(3, 205);
            lblR.Name = "lblR";
            lblR.Size = new System.Drawing.Size(97, 22);
            lblR.TabIndex = 36;
            lblR.Text = "：通道红(R)";
            lblR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FCustomRGB
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1131, 621);
            Controls.Add(tableLayoutMain);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FCustomRGB";
            Text = "单颗晶粒";
            tableLayoutMain.ResumeLayout(false);
            pnUp.ResumeLayout(false);
            pnUp.PerformLayout();
            base.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutMain;
        private Sunny.UI.UIPanel pnUp;
        private Sunny.UI.UILabel lblR;
        private System.Windows.Forms.ToolTip toolTip1;
        private Sunny.UI.UILabel uiLabel2;
        private Sunny.UI.UILabel uiLabel1;
        private Sunny.UI.UIDoubleUpDown numB;
        private Sunny.UI.UIDoubleUpDown numG;
        private Sunny.UI.UIDoubleUpDown numR;
    }
}
