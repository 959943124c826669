namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    partial class OutputFormatItem
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputFormatItem));
            this.pnlContent = new System.Windows.Forms.TableLayoutPanel();
            this.scPluginConfigHolder = new System.Windows.Forms.SplitContainer();
            this.lnkInstall = new System.Windows.Forms.LinkLabel();
            this.lblConfigurationString = new System.Windows.Forms.Label();
            this.processIcon = new Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls.ProcessIcon();
            this.btnSettings = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chbIsActive = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblFormatName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.formDataSource)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.scPluginConfigHolder.Panel1.SuspendLayout();
            this.scPluginConfigHolder.Panel2.SuspendLayout();
            this.scPluginConfigHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.processIcon)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.Transparent;
            this.pnlContent.ColumnCount = 3;
            this.pnlContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.pnlContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37.63F));
            this.pnlContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 62.37F));
            this.pnlContent.Controls.Add(this.scPluginConfigHolder, 2, 0);
            this.pnlContent.Controls.Add(this.panel1, 0, 0);
            this.pnlContent.Controls.Add(this.panel2, 1, 0);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.RowCount = 1;
            this.pnlContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlContent.Size = new System.Drawing.Size(621, 23);
            this.pnlContent.TabIndex = 4;
            // 
            // scPluginConfigHolder
            // 
            this.scPluginConfigHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scPluginConfigHolder.Location = new System.Drawing.Point(261, 0);
            this.scPluginConfigHolder.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.scPluginConfigHolder.Name = "scPluginConfigHolder";
            // 
            // scPluginConfigHolder.Panel1
            // 
            this.scPluginConfigHolder.Panel1.Controls.Add(this.lnkInstall);
            this.scPluginConfigHolder.Panel1.Controls.Add(this.lblConfigurationString);
            this.scPluginConfigHolder.Panel1.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            // 
            // scPluginConfigHolder.Panel2
            // 
            this.scPluginConfigHolder.Panel2.Controls.Add(this.processIcon);
            this.scPluginConfigHolder.Panel2.Controls.Add(this.btnSettings);
            this.scPluginConfigHolder.Panel2.Padding = new System.Windows.Forms.Padding(1, 1, 0, 1);
            this.scPluginConfigHolder.Size = new System.Drawing.Size(357, 23);
            this.scPluginConfigHolder.SplitterDistance = 328;
            this.scPluginConfigHolder.SplitterWidth = 1;
            this.scPluginConfigHolder.TabIndex = 5;
            // 
            // lnkInstall
            // 
            this.lnkInstall.AutoSize = true;
            this.lnkInstall.Dock = System.Windows.Forms.DockStyle.Right;
            this.lnkInstall.LinkColor = System.Drawing.Color.DimGray;
            this.lnkInstall.Location = new System.Drawing.Point(261, 6);
            this.lnkInstall.Name = "lnkInstall";
            this.lnkInstall.Size = new System.Drawing.Size(67, 13);
            this.lnkInstall.TabIndex = 1;
            this.lnkInstall.TabStop = true;
            this.lnkInstall.Text = "Установить";
            this.lnkInstall.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInstall_LinkClicked);
            // 
            // lblConfigurationString
            // 
            this.lblConfigurationString.AutoSize = true;
            this.lblConfigurationString.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.formDataSource, "ConfigurationUIString", true));
            this.lblConfigurationString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblConfigurationString.Location = new System.Drawing.Point(0, 6);
            this.lblConfigurationString.Name = "lblConfigurationString";
            this.lblConfigurationString.Size = new System.Drawing.Size(0, 13);
            this.lblConfigurationString.TabIndex = 0;
            this.lblConfigurationString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // processIcon
            // 
            this.processIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.processIcon.Image = ((System.Drawing.Image)(resources.GetObject("processIcon.Image")));
            this.processIcon.InitialImage = ((System.Drawing.Image)(resources.GetObject("processIcon.InitialImage")));
            this.processIcon.Location = new System.Drawing.Point(1, 1);
            this.processIcon.Name = "processIcon";
            this.processIcon.Size = new System.Drawing.Size(27, 21);
            this.processIcon.TabIndex = 1;
            this.processIcon.TabStop = false;
            this.processIcon.Visible = false;
            // 
            // btnSettings
            // 
            this.btnSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSettings.Location = new System.Drawing.Point(1, 1);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(27, 21);
            this.btnSettings.TabIndex = 2;
            this.btnSettings.Text = "...";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chbIsActive);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(8, 5, 0, 0);
            this.panel1.Size = new System.Drawing.Size(34, 17);
            this.panel1.TabIndex = 3;
            // 
            // chbIsActive
            // 
            this.chbIsActive.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.formDataSource, "IsActive", true));
            this.chbIsActive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chbIsActive.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(5)))), ((int)(((byte)(5)))));
            this.chbIsActive.Location = new System.Drawing.Point(8, 5);
            this.chbIsActive.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.chbIsActive.Name = "chbIsActive";
            this.chbIsActive.Size = new System.Drawing.Size(26, 12);
            this.chbIsActive.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblFormatName);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(43, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(212, 17);
            this.panel2.TabIndex = 4;
            // 
            // lblFormatName
            // 
            this.lblFormatName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.formDataSource, "PluginName", true));
            this.lblFormatName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFormatName.Location = new System.Drawing.Point(0, 4);
            this.lblFormatName.Name = "lblFormatName";
            this.lblFormatName.Size = new System.Drawing.Size(212, 13);
            this.lblFormatName.TabIndex = 0;
            // 
            // OutputFormatItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlContent);
            this.Name = "OutputFormatItem";
            this.Size = new System.Drawing.Size(621, 23);
            this.Load += new System.EventHandler(this.OutputFormatItem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.formDataSource)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.scPluginConfigHolder.Panel1.ResumeLayout(false);
            this.scPluginConfigHolder.Panel1.PerformLayout();
            this.scPluginConfigHolder.Panel2.ResumeLayout(false);
            this.scPluginConfigHolder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.processIcon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel pnlContent;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chbIsActive;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblFormatName;
        private Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls.ProcessIcon processIcon;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.SplitContainer scPluginConfigHolder;
        private System.Windows.Forms.Label lblConfigurationString;
        private System.Windows.Forms.LinkLabel lnkInstall;
    }
}
