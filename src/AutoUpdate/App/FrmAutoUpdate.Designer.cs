namespace UpdateApp
{
    partial class FrmAutoUpdate
    {
        private System.Windows.Forms.Label Lbl_Version1;
        private System.Windows.Forms.Label Lbl_Version2;
        private System.Windows.Forms.GroupBox Grp_Version;
        private System.Windows.Forms.Button Btn_Update;
        private System.Windows.Forms.Label Lbl_Down;
        private System.Windows.Forms.ProgressBar Pro_Bar;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAutoUpdate));
            this.Lbl_Version1 = new System.Windows.Forms.Label();
            this.Lbl_Version2 = new System.Windows.Forms.Label();
            this.Grp_Version = new System.Windows.Forms.GroupBox();
            this.Lbl_Down = new System.Windows.Forms.Label();
            this.Pro_Bar = new System.Windows.Forms.ProgressBar();
            this.Btn_Update = new System.Windows.Forms.Button();
            this.Grp_Version.SuspendLayout();
            this.SuspendLayout();
            // 
            // Lbl_Version1
            // 
            this.Lbl_Version1.AutoSize = true;
            this.Lbl_Version1.Location = new System.Drawing.Point(9, 21);
            this.Lbl_Version1.Name = "Lbl_Version1";
            this.Lbl_Version1.Size = new System.Drawing.Size(68, 17);
            this.Lbl_Version1.TabIndex = 1;
            this.Lbl_Version1.Text = "当前版本：";
            // 
            // Lbl_Version2
            // 
            this.Lbl_Version2.AutoSize = true;
            this.Lbl_Version2.Location = new System.Drawing.Point(9, 51);
            this.Lbl_Version2.Name = "Lbl_Version2";
            this.Lbl_Version2.Size = new System.Drawing.Size(68, 17);
            this.Lbl_Version2.TabIndex = 2;
            this.Lbl_Version2.Text = "最新版本：";
            // 
            // Grp_Version
            // 
            this.Grp_Version.Controls.Add(this.Lbl_Down);
            this.Grp_Version.Controls.Add(this.Pro_Bar);
            this.Grp_Version.Controls.Add(this.Lbl_Version1);
            this.Grp_Version.Controls.Add(this.Lbl_Version2);
            this.Grp_Version.Location = new System.Drawing.Point(3, 3);
            this.Grp_Version.Name = "Grp_Version";
            this.Grp_Version.Size = new System.Drawing.Size(388, 140);
            this.Grp_Version.TabIndex = 3;
            this.Grp_Version.TabStop = false;
            // 
            // Lbl_Down
            // 
            this.Lbl_Down.AutoSize = true;
            this.Lbl_Down.Location = new System.Drawing.Point(9, 81);
            this.Lbl_Down.Name = "Lbl_Down";
            this.Lbl_Down.Size = new System.Drawing.Size(68, 17);
            this.Lbl_Down.TabIndex = 4;
            this.Lbl_Down.Text = "下载文件：";
            this.Lbl_Down.Visible = false;
            // 
            // Pro_Bar
            // 
            this.Pro_Bar.Location = new System.Drawing.Point(11, 108);
            this.Pro_Bar.Name = "Pro_Bar";
            this.Pro_Bar.Size = new System.Drawing.Size(368, 20);
            this.Pro_Bar.TabIndex = 3;
            this.Pro_Bar.Visible = false;
            // 
            // Btn_Update
            // 
            this.Btn_Update.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn_Update.Enabled = false;
            this.Btn_Update.Location = new System.Drawing.Point(302, 149);
            this.Btn_Update.Name = "Btn_Update";
            this.Btn_Update.Size = new System.Drawing.Size(80, 25);
            this.Btn_Update.TabIndex = 4;
            this.Btn_Update.Text = "开始升级";
            this.Btn_Update.UseVisualStyleBackColor = true;
            this.Btn_Update.Click += new System.EventHandler(this.Btn_Update_Click);
            // 
            // FrmAutoUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 181);
            this.Controls.Add(this.Btn_Update);
            this.Controls.Add(this.Grp_Version);
            this.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FrmAutoUpdate";
            this.Opacity = 0D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "软件更新";
            this.Load += new System.EventHandler(this.FrmAutoUpdate_Load);
            this.Grp_Version.ResumeLayout(false);
            this.Grp_Version.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
