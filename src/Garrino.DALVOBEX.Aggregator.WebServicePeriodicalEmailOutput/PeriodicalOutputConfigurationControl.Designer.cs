namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
    partial class PeriodicalOutputConfigurationControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainDS = new System.Windows.Forms.BindingSource(this.components);
            this.messageToTextBox = new System.Windows.Forms.TextBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.outputFormatComboBox = new System.Windows.Forms.ComboBox();
            this.chbEnableZip = new System.Windows.Forms.CheckBox();
            this.lblFormat = new System.Windows.Forms.Label();
            this.lblMultiAddress = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDS)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblMultiAddress);
            this.panel1.Controls.Add(this.lblFormat);
            this.panel1.Controls.Add(this.chbEnableZip);
            this.panel1.Controls.Add(this.outputFormatComboBox);
            this.panel1.Controls.Add(this.lblTo);
            this.panel1.Controls.Add(this.messageToTextBox);
            this.panel1.Location = new System.Drawing.Point(7, 6);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Size = new System.Drawing.Size(350, 139);
            // 
            // mainDS
            // 
            this.mainDS.DataSource = typeof(Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.EmailPeriodicalOutputConfiguration);
            // 
            // messageToTextBox
            // 
            this.messageToTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.mainDS, "MessageTo", true));
            this.messageToTextBox.Location = new System.Drawing.Point(133, 10);
            this.messageToTextBox.Multiline = true;
            this.messageToTextBox.Name = "messageToTextBox";
            this.messageToTextBox.Size = new System.Drawing.Size(209, 34);
            this.messageToTextBox.TabIndex = 0;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(9, 13);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(104, 13);
            this.lblTo.TabIndex = 1;
            this.lblTo.Text = "Адрес получателей";
            // 
            // outputFormatComboBox
            // 
            this.outputFormatComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedIndex", this.mainDS, "OutputFormat", true));
            this.outputFormatComboBox.FormattingEnabled = true;
            this.outputFormatComboBox.Location = new System.Drawing.Point(133, 78);
            this.outputFormatComboBox.Name = "outputFormatComboBox";
            this.outputFormatComboBox.Size = new System.Drawing.Size(209, 21);
            this.outputFormatComboBox.TabIndex = 2;
            this.outputFormatComboBox.SelectedIndexChanged += new System.EventHandler(this.outputFormatComboBox_SelectedIndexChanged);
            // 
            // chbEnableZip
            // 
            this.chbEnableZip.AutoSize = true;
            this.chbEnableZip.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.mainDS, "EnableZip", true));
            this.chbEnableZip.Location = new System.Drawing.Point(133, 105);
            this.chbEnableZip.Name = "chbEnableZip";
            this.chbEnableZip.Size = new System.Drawing.Size(122, 17);
            this.chbEnableZip.TabIndex = 3;
            this.chbEnableZip.Text = "Архивировать в zip";
            this.chbEnableZip.UseVisualStyleBackColor = true;
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new System.Drawing.Point(9, 82);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(49, 13);
            this.lblFormat.TabIndex = 4;
            this.lblFormat.Text = "Формат";
            // 
            // lblMultiAddress
            // 
            this.lblMultiAddress.Location = new System.Drawing.Point(133, 46);
            this.lblMultiAddress.Margin = new System.Windows.Forms.Padding(2,0,2,0);
            this.lblMultiAddress.Name = "lblMultiAddress";
            this.lblMultiAddress.Size = new System.Drawing.Size(208, 28);
            this.lblMultiAddress.TabIndex = 5;
            this.lblMultiAddress.Text = "*Вы можете указать несколько адресов через запятую";
            // 
            // PeriodicalOutputConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PeriodicalOutputConfigurationControl";
            this.Padding = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Size = new System.Drawing.Size(364, 180);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDS)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.BindingSource mainDS;

        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.CheckBox chbEnableZip;
        private System.Windows.Forms.ComboBox outputFormatComboBox;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.TextBox messageToTextBox;
        private System.Windows.Forms.Label lblMultiAddress;
    }
}
