namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls {
	partial class LoggerSettings {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.FileCheckBox = new System.Windows.Forms.CheckBox();
			this.emailCheckBox = new System.Windows.Forms.CheckBox();
			this.eventLogCheckBox = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblLoggingTxtFormat = new System.Windows.Forms.Label();
			this.lblEventLogging = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblLoggingSettingsFormat = new System.Windows.Forms.Label();
			this.lblLoggingSettingsSet = new System.Windows.Forms.Label();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.CatalogLabel = new System.Windows.Forms.Label();
			this.fileSettingsButton = new System.Windows.Forms.Button();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.EmailLabel = new System.Windows.Forms.Label();
			this.emailSettingsButton = new System.Windows.Forms.Button();
			this.lblLoggingSettingsTitle = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.SuspendLayout();
			// 
			// FileCheckBox
			// 
			this.FileCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.FileCheckBox.AutoSize = true;
			this.FileCheckBox.Location = new System.Drawing.Point(15, 40);
			this.FileCheckBox.Margin = new System.Windows.Forms.Padding(4);
			this.FileCheckBox.Name = "FileCheckBox";
			this.FileCheckBox.Size = new System.Drawing.Size(18, 17);
			this.FileCheckBox.TabIndex = 0;
			this.FileCheckBox.UseVisualStyleBackColor = true;
			this.FileCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// emailCheckBox
			// 
			this.emailCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.emailCheckBox.AutoSize = true;
			this.emailCheckBox.Location = new System.Drawing.Point(15, 72);
			this.emailCheckBox.Margin = new System.Windows.Forms.Padding(4);
			this.emailCheckBox.Name = "emailCheckBox";
			this.emailCheckBox.Size = new System.Drawing.Size(18, 17);
			this.emailCheckBox.TabIndex = 1;
			this.emailCheckBox.UseVisualStyleBackColor = true;
			this.emailCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// eventLogCheckBox
			// 
			this.eventLogCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.eventLogCheckBox.AutoSize = true;
			this.eventLogCheckBox.Location = new System.Drawing.Point(15, 104);
			this.eventLogCheckBox.Margin = new System.Windows.Forms.Padding(4);
			this.eventLogCheckBox.Name = "eventLogCheckBox";
			this.eventLogCheckBox.Size = new System.Drawing.Size(18, 17);
			this.eventLogCheckBox.TabIndex = 2;
			this.eventLogCheckBox.UseVisualStyleBackColor = true;
			this.eventLogCheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5.683613F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.25955F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60.05684F));
			this.tableLayoutPanel1.Controls.Add(this.FileCheckBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.eventLogCheckBox, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.emailCheckBox, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblLoggingTxtFormat, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblEventLogging, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.label2, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblLoggingSettingsFormat, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblLoggingSettingsSet, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.splitContainer2, 2, 2);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(19, 66);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(847, 127);
			this.tableLayoutPanel1.TabIndex = 3;
			// 
			// lblLoggingTxtFormat
			// 
			this.lblLoggingTxtFormat.AutoSize = true;
			this.lblLoggingTxtFormat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLoggingTxtFormat.Location = new System.Drawing.Point(53, 33);
			this.lblLoggingTxtFormat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblLoggingTxtFormat.Name = "lblLoggingTxtFormat";
			this.lblLoggingTxtFormat.Size = new System.Drawing.Size(280, 31);
			this.lblLoggingTxtFormat.TabIndex = 3;
			this.lblLoggingTxtFormat.Text = "Текстовые файлы";
			this.lblLoggingTxtFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblEventLogging
			// 
			this.lblEventLogging.AutoSize = true;
			this.lblEventLogging.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblEventLogging.Location = new System.Drawing.Point(53, 97);
			this.lblEventLogging.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblEventLogging.Name = "lblEventLogging";
			this.lblEventLogging.Size = new System.Drawing.Size(280, 31);
			this.lblEventLogging.TabIndex = 5;
			this.lblEventLogging.Text = "Журнал Windows";
			this.lblEventLogging.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Location = new System.Drawing.Point(53, 65);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(280, 31);
			this.label2.TabIndex = 4;
			this.label2.Text = "E-mail";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLoggingSettingsFormat
			// 
			this.lblLoggingSettingsFormat.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblLoggingSettingsFormat.AutoSize = true;
			this.lblLoggingSettingsFormat.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
			this.lblLoggingSettingsFormat.Location = new System.Drawing.Point(151, 5);
			this.lblLoggingSettingsFormat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblLoggingSettingsFormat.Name = "lblLoggingSettingsFormat";
			this.lblLoggingSettingsFormat.Size = new System.Drawing.Size(84, 22);
			this.lblLoggingSettingsFormat.TabIndex = 9;
			this.lblLoggingSettingsFormat.Text = "Формат";
			// 
			// lblLoggingSettingsSet
			// 
			this.lblLoggingSettingsSet.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblLoggingSettingsSet.AutoSize = true;
			this.lblLoggingSettingsSet.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
			this.lblLoggingSettingsSet.Location = new System.Drawing.Point(536, 5);
			this.lblLoggingSettingsSet.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblLoggingSettingsSet.Name = "lblLoggingSettingsSet";
			this.lblLoggingSettingsSet.Size = new System.Drawing.Size(112, 22);
			this.lblLoggingSettingsSet.TabIndex = 10;
			this.lblLoggingSettingsSet.Text = "Настройки";
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(342, 37);
			this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.CatalogLabel);
			this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(7, 6, 0, 0);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.fileSettingsButton);
			this.splitContainer1.Size = new System.Drawing.Size(500, 23);
			this.splitContainer1.SplitterDistance = 467;
			this.splitContainer1.SplitterWidth = 5;
			this.splitContainer1.TabIndex = 11;
			// 
			// CatalogLabel
			// 
			this.CatalogLabel.AutoSize = true;
			this.CatalogLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CatalogLabel.Location = new System.Drawing.Point(7, 6);
			this.CatalogLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.CatalogLabel.Name = "CatalogLabel";
			this.CatalogLabel.Size = new System.Drawing.Size(112, 17);
			this.CatalogLabel.TabIndex = 11;
			this.CatalogLabel.Text = "Путь к каталогу";
			// 
			// fileSettingsButton
			// 
			this.fileSettingsButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileSettingsButton.Location = new System.Drawing.Point(0, 0);
			this.fileSettingsButton.Margin = new System.Windows.Forms.Padding(4);
			this.fileSettingsButton.Name = "fileSettingsButton";
			this.fileSettingsButton.Size = new System.Drawing.Size(28, 23);
			this.fileSettingsButton.TabIndex = 12;
			this.fileSettingsButton.Text = "...";
			this.fileSettingsButton.UseVisualStyleBackColor = true;
			this.fileSettingsButton.Click += new System.EventHandler(this.fileSettingsButton_Click);
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(342, 69);
			this.splitContainer2.Margin = new System.Windows.Forms.Padding(4);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.EmailLabel);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.emailSettingsButton);
			this.splitContainer2.Size = new System.Drawing.Size(500, 23);
			this.splitContainer2.SplitterDistance = 467;
			this.splitContainer2.SplitterWidth = 5;
			this.splitContainer2.TabIndex = 12;
			// 
			// EmailLabel
			// 
			this.EmailLabel.AutoSize = true;
			this.EmailLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EmailLabel.Location = new System.Drawing.Point(0, 0);
			this.EmailLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.EmailLabel.Name = "EmailLabel";
			this.EmailLabel.Padding = new System.Windows.Forms.Padding(7, 6, 0, 0);
			this.EmailLabel.Size = new System.Drawing.Size(153, 23);
			this.EmailLabel.TabIndex = 11;
			this.EmailLabel.Text = "Адреса получателей";
			// 
			// emailSettingsButton
			// 
			this.emailSettingsButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.emailSettingsButton.Location = new System.Drawing.Point(0, 0);
			this.emailSettingsButton.Margin = new System.Windows.Forms.Padding(4);
			this.emailSettingsButton.Name = "emailSettingsButton";
			this.emailSettingsButton.Size = new System.Drawing.Size(28, 23);
			this.emailSettingsButton.TabIndex = 13;
			this.emailSettingsButton.Text = "...";
			this.emailSettingsButton.UseVisualStyleBackColor = true;
			this.emailSettingsButton.Click += new System.EventHandler(this.emailSettingsButton_Click);
			// 
			// lblLoggingSettingsTitle
			// 
			this.lblLoggingSettingsTitle.AutoSize = true;
			this.lblLoggingSettingsTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblLoggingSettingsTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.lblLoggingSettingsTitle.Location = new System.Drawing.Point(13, 12);
			this.lblLoggingSettingsTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblLoggingSettingsTitle.Name = "lblLoggingSettingsTitle";
			this.lblLoggingSettingsTitle.Size = new System.Drawing.Size(247, 24);
			this.lblLoggingSettingsTitle.TabIndex = 4;
			this.lblLoggingSettingsTitle.Text = "Настройки логирования";
			// 
			// LoggerSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.lblLoggingSettingsTitle);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "LoggerSettings";
			this.Padding = new System.Windows.Forms.Padding(13, 12, 13, 12);
			this.Size = new System.Drawing.Size(892, 251);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel1.PerformLayout();
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.CheckBox FileCheckBox;
		private System.Windows.Forms.CheckBox emailCheckBox;
		private System.Windows.Forms.CheckBox eventLogCheckBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label lblLoggingTxtFormat;
		private System.Windows.Forms.Label lblEventLogging;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblLoggingSettingsFormat;
		private System.Windows.Forms.Label lblLoggingSettingsSet;
		private System.Windows.Forms.Label CatalogLabel;
		private System.Windows.Forms.Label EmailLabel;
		private System.Windows.Forms.Label lblLoggingSettingsTitle;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Button fileSettingsButton;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.Button emailSettingsButton;
	}
}
