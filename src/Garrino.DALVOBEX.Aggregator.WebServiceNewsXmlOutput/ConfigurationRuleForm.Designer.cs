namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput
{
    partial class ConfigurationRuleForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">true, если управляемые ресурсы должны быть освобождены.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grbSettings = new System.Windows.Forms.GroupBox();
            this.lblNews = new System.Windows.Forms.Label();
            this.drpNews = new System.Windows.Forms.ComboBox();
            this.lblCatalog = new System.Windows.Forms.Label();
            this.txtCatalog = new System.Windows.Forms.TextBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.chbSeparateFolder = new System.Windows.Forms.CheckBox();
            this.chbFilesDelete = new System.Windows.Forms.CheckBox();
            this.lblStoragePeriod = new System.Windows.Forms.Label();
            this.nudStoragePeriod = new System.Windows.Forms.NumericUpDown();
            this.btnRemoveRule = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudStoragePeriod)).BeginInit();
            this.SuspendLayout();
            // 
            // grbSettings
            // 
            this.grbSettings.Controls.Add(this.lblNews);
            this.grbSettings.Controls.Add(this.drpNews);
            this.grbSettings.Controls.Add(this.lblCatalog);
            this.grbSettings.Controls.Add(this.txtCatalog);
            this.grbSettings.Controls.Add(this.btnOpen);
            this.grbSettings.Controls.Add(this.chbSeparateFolder);
            this.grbSettings.Controls.Add(this.chbFilesDelete);
            this.grbSettings.Controls.Add(this.lblStoragePeriod);
            this.grbSettings.Controls.Add(this.nudStoragePeriod);
            this.grbSettings.Location = new System.Drawing.Point(12, 12);
            this.grbSettings.Name = "grbSettings";
            this.grbSettings.Size = new System.Drawing.Size(376, 170);
            this.grbSettings.TabIndex = 0;
            this.grbSettings.TabStop = false;
            this.grbSettings.Text = "Настройки сохранения";
            // 
            // lblNews
            // 
            this.lblNews.AutoSize = true;
            this.lblNews.Location = new System.Drawing.Point(9, 28);
            this.lblNews.Name = "lblNews";
            this.lblNews.Size = new System.Drawing.Size(94, 13);
            this.lblNews.TabIndex = 0;
            this.lblNews.Text = "Новостная лента:";
            // 
            // drpNews
            // 
            this.drpNews.DisplayMember = "Name";
            this.drpNews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpNews.FormattingEnabled = true;
            this.drpNews.Location = new System.Drawing.Point(140, 25);
            this.drpNews.Name = "drpNews";
            this.drpNews.Size = new System.Drawing.Size(224, 21);
            this.drpNews.TabIndex = 1;
            // 
            // lblCatalog
            // 
            this.lblCatalog.AutoSize = true;
            this.lblCatalog.Location = new System.Drawing.Point(9, 58);
            this.lblCatalog.Name = "lblCatalog";
            this.lblCatalog.Size = new System.Drawing.Size(47, 13);
            this.lblCatalog.TabIndex = 2;
            this.lblCatalog.Text = "Каталог:";
            // 
            // txtCatalog
            // 
            this.txtCatalog.Location = new System.Drawing.Point(140, 55);
            this.txtCatalog.Name = "txtCatalog";
            this.txtCatalog.Size = new System.Drawing.Size(143, 20);
            this.txtCatalog.TabIndex = 3;
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(289, 53);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 23);
            this.btnOpen.TabIndex = 4;
            this.btnOpen.Text = "Открыть";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.BtnOpenClick);
            // 
            // chbSeparateFolder
            // 
            this.chbSeparateFolder.AutoSize = true;
            this.chbSeparateFolder.Location = new System.Drawing.Point(12, 85);
            this.chbSeparateFolder.Name = "chbSeparateFolder";
            this.chbSeparateFolder.Size = new System.Drawing.Size(220, 17);
            this.chbSeparateFolder.TabIndex = 5;
            this.chbSeparateFolder.Text = "Сохранять в отдельную папку по дате";
            this.chbSeparateFolder.UseVisualStyleBackColor = true;
            // 
            // chbFilesDelete
            // 
            this.chbFilesDelete.AutoSize = true;
            this.chbFilesDelete.Location = new System.Drawing.Point(12, 110);
            this.chbFilesDelete.Name = "chbFilesDelete";
            this.chbFilesDelete.Size = new System.Drawing.Size(200, 17);
            this.chbFilesDelete.TabIndex = 6;
            this.chbFilesDelete.Text = "Удалять файлы в процессе работы";
            this.chbFilesDelete.UseVisualStyleBackColor = true;
            this.chbFilesDelete.CheckedChanged += new System.EventHandler(this.ChbFilesDeleteCheckedChanged);
            // 
            // lblStoragePeriod
            // 
            this.lblStoragePeriod.AutoSize = true;
            this.lblStoragePeriod.Location = new System.Drawing.Point(9, 138);
            this.lblStoragePeriod.Name = "lblStoragePeriod";
            this.lblStoragePeriod.Size = new System.Drawing.Size(115, 13);
            this.lblStoragePeriod.TabIndex = 7;
            this.lblStoragePeriod.Text = "Срок хранения (дней):";
            // 
            // nudStoragePeriod
            // 
            this.nudStoragePeriod.Location = new System.Drawing.Point(140, 136);
            this.nudStoragePeriod.Maximum = new decimal(new int[] {
            3650,
            0,
            0,
            0});
            this.nudStoragePeriod.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudStoragePeriod.Name = "nudStoragePeriod";
            this.nudStoragePeriod.Size = new System.Drawing.Size(80, 20);
            this.nudStoragePeriod.TabIndex = 8;
            this.nudStoragePeriod.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // btnRemoveRule
            // 
            this.btnRemoveRule.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnRemoveRule.Location = new System.Drawing.Point(12, 194);
            this.btnRemoveRule.Name = "btnRemoveRule";
            this.btnRemoveRule.Size = new System.Drawing.Size(110, 23);
            this.btnRemoveRule.TabIndex = 3;
            this.btnRemoveRule.Text = "Удалить правило";
            this.btnRemoveRule.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(232, 194);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Сохранить";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(313, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отмена";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ConfigurationRuleForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 229);
            this.Controls.Add(this.grbSettings);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRemoveRule);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationRuleForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Правило сохранения новостей";
            this.grbSettings.ResumeLayout(false);
            this.grbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudStoragePeriod)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grbSettings;
        private System.Windows.Forms.Label lblNews;
        private System.Windows.Forms.ComboBox drpNews;
        private System.Windows.Forms.Label lblCatalog;
        private System.Windows.Forms.TextBox txtCatalog;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.CheckBox chbSeparateFolder;
        private System.Windows.Forms.CheckBox chbFilesDelete;
        private System.Windows.Forms.Label lblStoragePeriod;
        private System.Windows.Forms.NumericUpDown nudStoragePeriod;
        private System.Windows.Forms.Button btnRemoveRule;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
