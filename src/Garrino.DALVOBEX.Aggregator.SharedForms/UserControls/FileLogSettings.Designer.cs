using System;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    partial class FileLogSettings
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
            this.components = new System.ComponentModel.Container();
            this.logCatalogTextBox = new System.Windows.Forms.TextBox();
            this.mainDS = new System.Windows.Forms.BindingSource(this.components);
            this.logTimeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.btnOpen = new System.Windows.Forms.Button();
            this.lblLogsDeleteDays = new System.Windows.Forms.Label();
            this.cbDeleteLogs = new System.Windows.Forms.CheckBox();
            this.lblCatalog = new System.Windows.Forms.Label();
            this.cbLogDebug = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logTimeNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbLogDebug);
            this.panel1.Controls.Add(this.lblCatalog);
            this.panel1.Controls.Add(this.cbDeleteLogs);
            this.panel1.Controls.Add(this.lblLogsDeleteDays);
            this.panel1.Controls.Add(this.btnOpen);
            this.panel1.Controls.Add(this.logTimeNumericUpDown);
            this.panel1.Controls.Add(this.logCatalogTextBox);
            // 
            // logCatalogTextBox
            // 
            this.logCatalogTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mainDS, "LogCatalog", true));
            this.logCatalogTextBox.Location = new System.Drawing.Point(98, 56);
            this.logCatalogTextBox.Name = "logCatalogTextBox";
            this.logCatalogTextBox.Size = new System.Drawing.Size(172, 20);
            this.logCatalogTextBox.TabIndex = 0;
            // 
            // mainDS
            // 
            this.mainDS.DataSource = typeof(Garrino.DALVOBEX.Aggregator.Public.Configurations.LogConfiguration);
            // 
            // logTimeNumericUpDown
            // 
            this.logTimeNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.mainDS, "DeleteLogFile", true));
            this.logTimeNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.mainDS, "LogFileTime", true));
            this.logTimeNumericUpDown.Location = new System.Drawing.Point(195, 117);
            this.logTimeNumericUpDown.Name = "logTimeNumericUpDown";
            this.logTimeNumericUpDown.Size = new System.Drawing.Size(45, 20);
            this.logTimeNumericUpDown.TabIndex = 1;
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(277, 53);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(60, 24);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "Открыть";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // lblLogsDeleteDays
            // 
            this.lblLogsDeleteDays.AutoSize = true;
            this.lblLogsDeleteDays.Location = new System.Drawing.Point(246, 119);
            this.lblLogsDeleteDays.Name = "lblLogsDeleteDays";
            this.lblLogsDeleteDays.Size = new System.Drawing.Size(31, 13);
            this.lblLogsDeleteDays.TabIndex = 3;
            this.lblLogsDeleteDays.Text = "дней";
            // 
            // cbDeleteLogs
            // 
            this.cbDeleteLogs.AutoSize = true;
            this.cbDeleteLogs.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.mainDS, "DeleteLogFile", true));
            this.cbDeleteLogs.Location = new System.Drawing.Point(37, 118);
            this.cbDeleteLogs.Name = "cbDeleteLogs";
            this.cbDeleteLogs.Size = new System.Drawing.Size(143, 17);
            this.cbDeleteLogs.TabIndex = 5;
            this.cbDeleteLogs.Text = "Удалять записи позже";
            this.cbDeleteLogs.UseVisualStyleBackColor = true;
            this.cbDeleteLogs.CheckedChanged += new System.EventHandler(this.cbDeleteLogs_CheckedChanged);
            // 
            // lblCatalog
            // 
            this.lblCatalog.AutoSize = true;
            this.lblCatalog.Location = new System.Drawing.Point(34, 59);
            this.lblCatalog.Name = "lblCatalog";
            this.lblCatalog.Size = new System.Drawing.Size(48, 13);
            this.lblCatalog.TabIndex = 6;
            this.lblCatalog.Text = "Каталог";
            // 
            // cbLogDebug
            // 
            this.cbLogDebug.AutoSize = true;
            this.cbLogDebug.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.mainDS, "LogDebugInfo", true));
            this.cbLogDebug.Location = new System.Drawing.Point(37, 180);
            this.cbLogDebug.Name = "cbLogDebug";
            this.cbLogDebug.Size = new System.Drawing.Size(219, 17);
            this.cbLogDebug.TabIndex = 7;
            this.cbLogDebug.Text = "Записывать отладочную информацию";
            this.cbLogDebug.UseVisualStyleBackColor = true;
            // 
            // FileLogSettings
            // 
            this.AddRuleButtonVisible = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FileLogSettings";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logTimeNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        private System.Windows.Forms.BindingSource mainDS;
        private System.Windows.Forms.NumericUpDown logTimeNumericUpDown;
        private System.Windows.Forms.TextBox logCatalogTextBox;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Label lblCatalog;
        private System.Windows.Forms.CheckBox cbDeleteLogs;
        private System.Windows.Forms.Label lblLogsDeleteDays;
        private System.Windows.Forms.CheckBox cbLogDebug;
    }
}
