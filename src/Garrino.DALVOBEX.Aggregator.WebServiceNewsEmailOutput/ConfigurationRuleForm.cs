/*
 * A modal dialog edits an EmailConfigurationRule through data binding. The constructor points
 * MainDS at the rule and the feed list at the rule's NewsFeeds, so the feed, recipient,
 * subject-template and storage-time controls read and write the rule's properties. The caller
 * tells OK, Cancel and removal apart by DialogResult.
 */
using System;
using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput
{
  public class ConfigurationRuleForm : Form
  {
    #region field


    private System.ComponentModel.IContainer components;
    private GroupBox grbEmailSettings;

    private Label lblThemeTemplate;
    private TextBox themeTemplateTextBox;
    private Label lblMultipleAddressMessage;
    private Label lblEmailTo;
    private TextBox toTextBox;
    private Label lblArchiveTime;
    private NumericUpDown storageTimeNumericUpDown;

    private TableLayoutPanel tableLayoutPanel1;
    private Label lblNews;
    private FlowLayoutPanel flowLayoutPanel1;
    private Button btnRemoveRule;
    private Button btnOk;
    private Button btnCancel;
    /// <summary>
    /// A drop-down list, so only a feed from the rule's NewsFeeds can be chosen, and its
    /// SelectedItem is bound to SelectedFeed.
    /// </summary>
    private ComboBox drpNews;
    private BindingSource MainDS;
    private BindingSource newsFeedsBindingSource;
    #endregion //field

    #region constructor

    /// <summary>
    /// Bound controls write into the given rule. The dialog closes with OK, Cancel, or Ignore when
    /// the remove button is pressed.
    /// </summary>
    public ConfigurationRuleForm(EmailConfigurationRule configurationRule, bool isNew, bool canRemove)
    {
      // Thrown before any control is created, so a null rule never reaches the bindings.
      if (configurationRule == null)
      {
        throw new ArgumentNullException("configurationRule");
      }
      ConfigurationRule = configurationRule;

      // Must run before MainDS is used. It creates MainDS, whose designer data source is only the
      // rule type.
      InitializeComponent();
      MainDS.DataSource = ConfigurationRule;
      // Set after MainDS so the combo lists the runtime feeds of this rule rather than going
      // through the designer's DataMember.
      newsFeedsBindingSource.DataSource = ConfigurationRule.NewsFeeds;
      // Mono writes DBNull for an empty combo, which SelectedFeed refuses, and then keeps the focus in it.
      drpNews.DataBindings["SelectedItem"].DataSourceNullValue = null;
      IsNew = isNew;
      // A new rule can never be removed, whatever canRemove says.
      btnRemoveRule.Enabled = IsNew ? false : canRemove;

    }

    #endregion //constructor

    #region Properties

    /// <summary>
    /// является ли данное правило новым.
    /// </summary>
    public bool IsNew { get; set; }

    /// <summary>
    /// текущее правило конфигурациии.
    /// </summary>
    public EmailConfigurationRule ConfigurationRule { get; set; }

    #endregion Properties

    protected override void Dispose(bool disposing)
    {
      // components owns both BindingSources, so they are disposed here along with the form.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Storage time is capped at 1440 minutes, which is 24 hours.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationRuleForm));
      this.grbEmailSettings = new System.Windows.Forms.GroupBox();
      this.drpNews = new System.Windows.Forms.ComboBox();
      this.MainDS = new System.Windows.Forms.BindingSource(this.components);
      this.newsFeedsBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.lblNews = new System.Windows.Forms.Label();
      this.lblArchiveTime = new System.Windows.Forms.Label();
      this.storageTimeNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this.lblThemeTemplate = new System.Windows.Forms.Label();
      this.themeTemplateTextBox = new System.Windows.Forms.TextBox();
      this.lblMultipleAddressMessage = new System.Windows.Forms.Label();
      this.lblEmailTo = new System.Windows.Forms.Label();
      this.toTextBox = new System.Windows.Forms.TextBox();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnRemoveRule = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.grbEmailSettings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.MainDS)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.newsFeedsBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.storageTimeNumericUpDown)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // grbEmailSettings
      // 
      this.grbEmailSettings.Controls.Add(this.drpNews);
      this.grbEmailSettings.Controls.Add(this.lblNews);
      this.grbEmailSettings.Controls.Add(this.lblArchiveTime);
      this.grbEmailSettings.Controls.Add(this.storageTimeNumericUpDown);
      this.grbEmailSettings.Controls.Add(this.lblThemeTemplate);
      this.grbEmailSettings.Controls.Add(this.themeTemplateTextBox);
      this.grbEmailSettings.Controls.Add(this.lblMultipleAddressMessage);
      this.grbEmailSettings.Controls.Add(this.lblEmailTo);
      this.grbEmailSettings.Controls.Add(this.toTextBox);
      this.grbEmailSettings.Location = new System.Drawing.Point(3, 3);
      this.grbEmailSettings.Name = "grbEmailSettings";
      this.grbEmailSettings.Size = new System.Drawing.Size(327, 285);
      this.grbEmailSettings.TabIndex = 5;
      this.grbEmailSettings.TabStop = false;
      this.grbEmailSettings.Text = "Настройки E-mail";
      // 
      // drpNews
      // 
      this.drpNews.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.MainDS, "SelectedFeed", true));
      this.drpNews.DataSource = this.newsFeedsBindingSource;
      this.drpNews.DisplayMember = "Name";
      this.drpNews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.drpNews.FormattingEnabled = true;
      this.drpNews.Location = new System.Drawing.Point(129, 29);
      this.drpNews.Name = "drpNews";
      this.drpNews.Size = new System.Drawing.Size(175, 21);
      this.drpNews.TabIndex = 0;
      // 
      // MainDS
      // 
      this.MainDS.DataSource = typeof(EmailConfigurationRule);
      // 
      // newsFeedsBindingSource
      // 
      this.newsFeedsBindingSource.DataMember = "NewsFeeds";
      this.newsFeedsBindingSource.DataSource = this.MainDS;
      // 
      // lblNews
      // 
      this.lblNews.AutoSize = true;
      this.lblNews.Location = new System.Drawing.Point(6, 32);
      this.lblNews.Name = "lblNews";
      this.lblNews.Size = new System.Drawing.Size(94, 13);
      this.lblNews.TabIndex = 12;
      this.lblNews.Text = "Новостная лента";
      // 
      // lblArchiveTime
      // 
      this.lblArchiveTime.AutoSize = true;
      this.lblArchiveTime.Location = new System.Drawing.Point(6, 247);
      this.lblArchiveTime.Name = "lblArchiveTime";
      this.lblArchiveTime.Size = new System.Drawing.Size(122, 13);
      this.lblArchiveTime.TabIndex = 11;
      this.lblArchiveTime.Text = "Архивное время (мин.)";
      // 
      // storageTimeNumericUpDown
      // 
      this.storageTimeNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.MainDS, "StorageTime", true));
      this.storageTimeNumericUpDown.Location = new System.Drawing.Point(132, 245);
      this.storageTimeNumericUpDown.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
      this.storageTimeNumericUpDown.Name = "storageTimeNumericUpDown";
      this.storageTimeNumericUpDown.Size = new System.Drawing.Size(168, 20);
      this.storageTimeNumericUpDown.TabIndex = 4;
      // 
      // lblThemeTemplate
      // 
      this.lblThemeTemplate.AutoSize = true;
      this.lblThemeTemplate.Location = new System.Drawing.Point(6, 180);
      this.lblThemeTemplate.Name = "lblThemeTemplate";
      this.lblThemeTemplate.Size = new System.Drawing.Size(117, 13);
      this.lblThemeTemplate.TabIndex = 9;
      this.lblThemeTemplate.Text = "Шаблон темы письма";
      // 
      // themeTemplateTextBox
      // 
      this.themeTemplateTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.MainDS, "SubjectTemplate", true));
      this.themeTemplateTextBox.Location = new System.Drawing.Point(132, 177);
      this.themeTemplateTextBox.Multiline = true;
      this.themeTemplateTextBox.Name = "themeTemplateTextBox";
      this.themeTemplateTextBox.Size = new System.Drawing.Size(175, 51);
      this.themeTemplateTextBox.TabIndex = 3;
      // 
      // lblMultipleAddressMessage
      // 
      this.lblMultipleAddressMessage.Location = new System.Drawing.Point(129, 124);
      this.lblMultipleAddressMessage.Name = "lblMultipleAddressMessage";
      this.lblMultipleAddressMessage.Size = new System.Drawing.Size(175, 42);
      this.lblMultipleAddressMessage.TabIndex = 2;
      this.lblMultipleAddressMessage.Text = "*Допускается ввести нескольких адресов e-mail через запятую.";
      // 
      // lblEmailTo
      // 
      this.lblEmailTo.AutoSize = true;
      this.lblEmailTo.Location = new System.Drawing.Point(6, 69);
      this.lblEmailTo.Name = "lblEmailTo";
      this.lblEmailTo.Size = new System.Drawing.Size(102, 13);
      this.lblEmailTo.TabIndex = 6;
      this.lblEmailTo.Text = "Адрес получателя*";
      // 
      // toTextBox
      // 
      this.toTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.MainDS, "MessageTo", true));
      this.toTextBox.Location = new System.Drawing.Point(129, 69);
      this.toTextBox.Multiline = true;
      this.toTextBox.Name = "toTextBox";
      this.toTextBox.Size = new System.Drawing.Size(175, 43);
      this.toTextBox.TabIndex = 1;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.grbEmailSettings, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(333, 331);
      this.tableLayoutPanel1.TabIndex = 1;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.btnRemoveRule);
      this.flowLayoutPanel1.Controls.Add(this.btnOk);
      this.flowLayoutPanel1.Controls.Add(this.btnCancel);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 294);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(327, 34);
      this.flowLayoutPanel1.TabIndex = 6;
      // 
      // btnRemoveRule
      // 
      this.btnRemoveRule.DialogResult = System.Windows.Forms.DialogResult.Ignore;
      this.btnRemoveRule.Location = new System.Drawing.Point(3, 3);
      this.btnRemoveRule.Margin = new System.Windows.Forms.Padding(3, 3, 34, 3);
      this.btnRemoveRule.Name = "btnRemoveRule";
      this.btnRemoveRule.Size = new System.Drawing.Size(110, 23);
      this.btnRemoveRule.TabIndex = 5;
      this.btnRemoveRule.Text = "Удалить правило";
      this.btnRemoveRule.UseVisualStyleBackColor = true;
      // 
      // btnOk
      // 
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Location = new System.Drawing.Point(150, 3);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 6;
      this.btnOk.Text = "ОК";
      this.btnOk.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(231, 3);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 7;
      this.btnCancel.Text = "Отмена";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // ConfigurationRuleForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(333, 331);
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ConfigurationRuleForm";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Правило пересылки";
      this.grbEmailSettings.ResumeLayout(false);
      this.grbEmailSettings.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.MainDS)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.newsFeedsBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.storageTimeNumericUpDown)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
  }
}
