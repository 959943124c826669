/*
 * A WinForms control that edits an XmlPeriodicalOutputConfiguration through the mainDS binding
 * source. Each format's check box is bound to its isUse...Format flag, and each folder text box is
 * bound to the matching ...Folder property. Each group box binds Enabled to its own check box, so
 * clearing a format greys out its folder controls while the stored path stays as it is. The three
 * Open buttons share one folder dialog and only change a text box; the configuration gets the new
 * value through that box's binding. panel1, which holds the controls, comes from
 * ConfigurationControlBase.
 */
namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalXmlOutput
{
    using Garrino.DALVOBEX.Aggregator.Public.Forms;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Garrino.DALVOBEX.Aggregator.Public.Helpers;

    /// <summary>
    /// Settings editor for XmlPeriodicalOutputConfiguration: one group per format (Newsml,
    /// Newsml-G2, Nitf), each with an on/off check box and a target folder box.
    /// </summary>
    public class PeriodicalOutputConfigurationControl : ConfigurationControlBase
    {
        private IContainer components;
        private Label lblCatalog0;
        private Button btnOpen0;
        private TextBox newsmlCatalogTextBox;
        private BindingSource mainDS;
        private CheckBox nitfCheckBox;
        private GroupBox groupBox3;
        private TextBox nitfCatalogTextBox;
        private Button btnOpen2;
        private Label lblCatalog2;
        private CheckBox newsmlG2checkBox;
        private GroupBox groupBox2;
        private TextBox newsmlG2CatalogTextBox;
        private Button btnOpen1;
        private Label lblCatalog1;
        private CheckBox newsmlCheckBox;
        private GroupBox groupBox1;
        /// <summary>
        /// Shared by all three Open buttons, so each handler sets SelectedPath from its own text
        /// box before showing the dialog.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialog1;

        public PeriodicalOutputConfigurationControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor leaves mainDS unbound, so only this overload edits a real
        /// configuration.
        /// </summary>
        public PeriodicalOutputConfigurationControl(XmlPeriodicalOutputConfiguration configuration) : base(configuration)
        {
            this.InitializeComponent();
            Garrino.DALVOBEX.Aggregator.Public.Helpers.ApplicationLanguageHelper.SetUiLanguage(this, "Properties.Resources", null);
            // Must follow InitializeComponent, which points mainDS at the type only; until this
            // runs the bindings have no object to read or write.
            this.mainDS.DataSource = this.Configuration;
        }

        private void btnOpen0_Click(object sender, EventArgs e)
        {
            // Seeding SelectedPath with the current text opens the browser at the folder already
            // set; an empty or missing path opens at the dialog's default.
            this.folderBrowserDialog1.SelectedPath = this.newsmlCatalogTextBox.Text;
            // On Cancel the text box and the configuration keep the folder they already had.
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.newsmlCatalogTextBox.Text = this.folderBrowserDialog1.SelectedPath;
                // Focus returns to the text box after the path is set; the binding writes the new
                // path to the configuration when the value is validated.
                this.newsmlCatalogTextBox.Focus();
            }
        }

        /// <summary>
        /// Same steps as btnOpen0_Click, for the Newsml-G2 folder.
        /// </summary>
        private void btnOpen1_Click(object sender, EventArgs e)
        {
            this.folderBrowserDialog1.SelectedPath = this.newsmlG2CatalogTextBox.Text;
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.newsmlG2CatalogTextBox.Text = this.folderBrowserDialog1.SelectedPath;
                this.newsmlG2CatalogTextBox.Focus();
            }
        }

        /// <summary>
        /// Same steps again, for the Nitf folder.
        /// </summary>
        private void btnOpen2_Click(object sender, EventArgs e)
        {
            this.folderBrowserDialog1.SelectedPath = this.nitfCatalogTextBox.Text;
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.nitfCatalogTextBox.Text = this.folderBrowserDialog1.SelectedPath;
                this.nitfCatalogTextBox.Focus();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns mainDS, so disposing it releases the binding source.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// mainDS stays between BeginInit and EndInit while the bindings are added. Each data
        /// member string, such as newsmlFolder or isUseNitfFormat, must name a property of
        /// XmlPeriodicalOutputConfiguration, the type set as the source here. The group boxes bind
        /// Enabled to a check box rather than to mainDS, so each one follows its box directly.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblCatalog0 = new Label();
            this.btnOpen0 = new Button();
            this.newsmlCatalogTextBox = new TextBox();
            this.mainDS = new BindingSource(this.components);
            this.groupBox1 = new GroupBox();
            this.newsmlCheckBox = new CheckBox();
            this.btnOpen1 = new Button();
            this.newsmlG2checkBox = new CheckBox();
            this.newsmlG2CatalogTextBox = new TextBox();
            this.groupBox2 = new GroupBox();
            this.lblCatalog1 = new Label();
            this.btnOpen2 = new Button();
            this.nitfCheckBox = new CheckBox();
            this.nitfCatalogTextBox = new TextBox();
            this.groupBox3 = new GroupBox();
            this.lblCatalog2 = new Label();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.mainDS).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            this.panel1.Controls.Add(this.nitfCheckBox);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.newsmlG2checkBox);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.newsmlCheckBox);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Size = new System.Drawing.Size(0x162, 0x105);
            this.lblCatalog0.AutoSize = true;
            this.lblCatalog0.Location = new System.Drawing.Point(8, 0x1b);
            this.lblCatalog0.Name = "lblCatalog0";
            this.lblCatalog0.Size = new System.Drawing.Size(0x30, 13);
            this.lblCatalog0.TabIndex = 5;
            this.lblCatalog0.Text = "Каталог";
            this.btnOpen0.Location = new System.Drawing.Point(0xfc, 0x17);
            this.btnOpen0.Name = "btnOpen0";
            this.btnOpen0.Size = new System.Drawing.Size(0x42, 0x17);
            this.btnOpen0.TabIndex = 4;
            this.btnOpen0.Text = "Открыть";
            this.btnOpen0.UseVisualStyleBackColor = true;
            this.btnOpen0.Click += new EventHandler(this.btnOpen0_Click);
            this.newsmlCatalogTextBox.DataBindings.Add(new Binding("Text", this.mainDS, "newsmlFolder", true));
            this.newsmlCatalogTextBox.Location = new System.Drawing.Point(0x3e, 0x19);
            this.newsmlCatalogTextBox.Name = "newsmlCatalogTextBox";
            this.newsmlCatalogTextBox.Size = new System.Drawing.Size(0xb8, 20);
            this.newsmlCatalogTextBox.TabIndex = 3;
            this.mainDS.DataSource = typeof(XmlPeriodicalOutputConfiguration);
            this.groupBox1.Controls.Add(this.newsmlCatalogTextBox);
            this.groupBox1.Controls.Add(this.btnOpen0);
            this.groupBox1.Controls.Add(this.lblCatalog0);
            this.groupBox1.DataBindings.Add(new Binding("Enabled", this.newsmlCheckBox, "Checked", true));
            this.groupBox1.Location = new System.Drawing.Point(0x18, 0x15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(0x149, 0x38);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Newsml";
            this.newsmlCheckBox.AutoSize = true;
            this.newsmlCheckBox.DataBindings.Add(new Binding("Checked", this.mainDS, "isUseNewsmlFormat", true));
            this.newsmlCheckBox.Location = new System.Drawing.Point(3, 0x2f);
            this.newsmlCheckBox.Name = "newsmlCheckBox";
            this.newsmlCheckBox.Size = new System.Drawing.Size(15, 14);
            this.newsmlCheckBox.TabIndex = 7;
            this.newsmlCheckBox.UseVisualStyleBackColor = true;
            this.btnOpen1.Location = new System.Drawing.Point(0xfc, 0x17);
            this.btnOpen1.Name = "btnOpen1";
            this.btnOpen1.Size = new System.Drawing.Size(0x42, 0x17);
            this.btnOpen1.TabIndex = 4;
            this.btnOpen1.Text = "Открыть";
            this.btnOpen1.UseVisualStyleBackColor = true;
            this.btnOpen1.Click += new EventHandler(this.btnOpen1_Click);
            this.newsmlG2checkBox.AutoSize = true;
            this.newsmlG2checkBox.DataBindings.Add(new Binding("Checked", this.mainDS, "isUseNewsmlG2Format", true));
            this.newsmlG2checkBox.Location = new System.Drawing.Point(2, 0x77);
            this.newsmlG2checkBox.Name = "newsmlG2checkBox";
            this.newsmlG2checkBox.Size = new System.Drawing.Size(15, 14);
            this.newsmlG2checkBox.TabIndex = 9;
            this.newsmlG2checkBox.UseVisualStyleBackColor = true;
            this.newsmlG2CatalogTextBox.Location = new System.Drawing.Point(0x3e, 0x19);
            this.newsmlG2CatalogTextBox.Name = "newsmlG2CatalogTextBox";
            this.newsmlG2CatalogTextBox.Size = new System.Drawing.Size(0xb8, 20);
            this.newsmlG2CatalogTextBox.TabIndex = 3;
            this.groupBox2.Controls.Add(this.newsmlG2CatalogTextBox);
            this.newsmlG2CatalogTextBox.DataBindings.Add(new Binding("Text", this.mainDS, "newsmlG2Folder", true));
            this.groupBox2.Controls.Add(this.btnOpen1);
            this.groupBox2.Controls.Add(this.lblCatalog1);
            this.groupBox2.DataBindings.Add(new Binding("Enabled", this.newsmlG2checkBox, "Checked", true));
            this.groupBox2.Location = new System.Drawing.Point(0x17, 0x5d);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(0x149, 0x38);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Newsml-G2";
            this.lblCatalog1.AutoSize = true;
            this.lblCatalog1.Location = new System.Drawing.Point(8, 0x1b);
            this.lblCatalog1.Name = "lblCatalog1";
            this.lblCatalog1.Size = new System.Drawing.Size(0x30, 13);
            this.lblCatalog1.TabIndex = 5;
            this.lblCatalog1.Text = "Каталог";
            this.btnOpen2.Location = new System.Drawing.Point(0xfc, 0x17);
            this.btnOpen2.Name = "btnOpen2";
            this.btnOpen2.Size = new System.Drawing.Size(0x42, 0x17);
            this.btnOpen2.TabIndex = 4;
            this.btnOpen2.Text = "Открыть";
            this.btnOpen2.UseVisualStyleBackColor = true;
            this.btnOpen2.Click += new EventHandler(this.btnOpen2_Click);
            this.nitfCheckBox.AutoSize = true;
            this.nitfCheckBox.DataBindings.Add(new Binding("Checked", this.mainDS, "isUseNitfFormat", true));
            this.nitfCheckBox.Location = new System.Drawing.Point(2, 0xc3);
            this.nitfCheckBox.Name = "nitfCheckBox";
            this.nitfCheckBox.Size = new System.Drawing.Size(15, 14);
            this.nitfCheckBox.TabIndex = 11;
            this.nitfCheckBox.UseVisualStyleBackColor = true;
            this.nitfCatalogTextBox.Location = new System.Drawing.Point(0x3e, 0x19);
            this.nitfCatalogTextBox.Name = "nitfCatalogTextBox";
            this.nitfCatalogTextBox.Size = new System.Drawing.Size(0xb8, 20);
            this.nitfCatalogTextBox.TabIndex = 3;
            this.groupBox3.Controls.Add(this.nitfCatalogTextBox);
            this.nitfCatalogTextBox.DataBindings.Add(new Binding("Text", this.mainDS, "nitfFolder", true));
            this.groupBox3.Controls.Add(this.btnOpen2);
            this.groupBox3.Controls.Add(this.lblCatalog2);
            this.groupBox3.DataBindings.Add(new Binding("Enabled", this.nitfCheckBox, "Checked", true));
            this.groupBox3.Location = new System.Drawing.Point(0x17, 0xa9);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(0x149, 0x38);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Nitf";
            this.lblCatalog2.AutoSize = true;
            this.lblCatalog2.Location = new System.Drawing.Point(8, 0x1b);
            this.lblCatalog2.Name = "lblCatalog2";
            this.lblCatalog2.Size = new System.Drawing.Size(0x30, 13);
            this.lblCatalog2.TabIndex = 5;
            this.lblCatalog2.Text = "Каталог";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Name = "PeriodicalOutputConfigurationControl";
            base.Size = new System.Drawing.Size(0x16c, 300);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)this.mainDS).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
