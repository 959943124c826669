/*
 * Lets the user edit the e-mail forwarding rules and the news format of an
 * EmailNewsOutputConfiguration. The configuration constructor clones every stored rule into a
 * working list, binds that list to the grid through emailNewsDS and fills the format combo with
 * the enum values. Button-cell clicks, double-clicks and the Edit menu item all lead to
 * PersonalDataGridViewCellDoubleClick, which opens ConfigurationRuleForm and then restores, adds
 * or removes a rule according to the dialog result. The Add menu item and the base add-rule button
 * both go through AddToolStripMenuItemClick. Nothing reaches the configuration until OnOkClick
 * calls CloseAndSync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Forms;


namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput
{
    /// <summary>
    /// Rule list editor. It works on its own list of the rules and writes it back to the
    /// configuration only on OK.
    /// </summary>
    public class RulesListContol : ConfigurationControlBase
    {
        /// <summary>
        /// Container that owns the context menu and the binding sources created with it, so
        /// disposing it also releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.BindingSource emailNewsDS;
        private System.Windows.Forms.DataGridView personalDataGridView;
        private System.Windows.Forms.ContextMenuStrip ruleContentMenu;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.Label heroLabel;
        private System.Windows.Forms.ComboBox cbSelectFormat;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.BindingSource formatsDS;
        private System.Windows.Forms.BindingSource emailNewsOutputConfigurationBindingSource;
        private System.Windows.Forms.BindingSource emailNewsOutputConfigurationBindingSource1;
        private System.Windows.Forms.BindingSource emailNewsOutputConfigurationBindingSource2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlLine;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewButtonColumn EditBtnColumn;

        /// <summary>
        /// Working list bound to the grid through emailNewsDS; adding to or removing from
        /// emailNewsDS changes this list.
        /// </summary>
        private List<EmailConfigurationRule> configurationRulesList;

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then lets the base class
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The grid shows each rule's SelectedFeedName and MessageTo in
        /// read-only columns and wires the click, double-click, menu opening and menu item
        /// handlers. Layout is suspended until every child is configured.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.headerLabel = new System.Windows.Forms.Label();
            this.personalDataGridView = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EditBtnColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ruleContentMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emailNewsDS = new System.Windows.Forms.BindingSource(this.components);
            this.heroLabel = new System.Windows.Forms.Label();
            this.lblFormat = new System.Windows.Forms.Label();
            this.cbSelectFormat = new System.Windows.Forms.ComboBox();
            this.emailNewsOutputConfigurationBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.emailNewsOutputConfigurationBindingSource2 = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.formatsDS = new System.Windows.Forms.BindingSource(this.components);
            this.emailNewsOutputConfigurationBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.personalDataGridView)).BeginInit();
            this.ruleContentMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsOutputConfigurationBindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsOutputConfigurationBindingSource2)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.formatsDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsOutputConfigurationBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlLine);
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Controls.Add(this.headerLabel);
            this.panel1.Controls.Add(this.personalDataGridView);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.headerLabel.Location = new System.Drawing.Point(0, 36);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.headerLabel.Size = new System.Drawing.Size(163, 13);
            this.headerLabel.TabIndex = 3;
            this.headerLabel.Text = "Правила пересылки новостей";
            // 
            // personalDataGridView
            // 
            this.personalDataGridView.AllowUserToAddRows = false;
            this.personalDataGridView.AllowUserToDeleteRows = false;
            this.personalDataGridView.AutoGenerateColumns = false;
            this.personalDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.personalDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.personalDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn2,
            this.EditBtnColumn});
            this.personalDataGridView.ContextMenuStrip = this.ruleContentMenu;
            this.personalDataGridView.DataSource = this.emailNewsDS;
            this.personalDataGridView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.personalDataGridView.GridColor = System.Drawing.SystemColors.InactiveCaption;
            this.personalDataGridView.Location = new System.Drawing.Point(0, 49);
            this.personalDataGridView.MultiSelect = false;
            this.personalDataGridView.Name = "personalDataGridView";
            this.personalDataGridView.ReadOnly = true;
            this.personalDataGridView.RowHeadersVisible = false;
            this.personalDataGridView.Size = new System.Drawing.Size(354, 252);
            this.personalDataGridView.TabIndex = 4;
            this.personalDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.PersonalDataGridViewCellClick);
            this.personalDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.PersonalDataGridViewCellDoubleClick);
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn5.DataPropertyName = "SelectedFeedName";
            this.dataGridViewTextBoxColumn5.HeaderText = "Лента";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 63;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "MessageTo";
            this.dataGridViewTextBoxColumn2.HeaderText = "E-mail";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // EditBtnColumn
            // 
            this.EditBtnColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EditBtnColumn.FillWeight = 23F;
            this.EditBtnColumn.HeaderText = "";
            this.EditBtnColumn.MinimumWidth = 23;
            this.EditBtnColumn.Name = "EditBtnColumn";
            this.EditBtnColumn.ReadOnly = true;
            this.EditBtnColumn.Width = 23;
            // 
            // ruleContentMenu
            // 
            this.ruleContentMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.ruleContentMenu.Name = "ruleContentMenu";
            this.ruleContentMenu.Size = new System.Drawing.Size(129, 70);
            this.ruleContentMenu.Opening += new System.ComponentModel.CancelEventHandler(this.RuleContentMenuOpening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Image = global::Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput.Properties.Resources.newdoc;
            this.addToolStripMenuItem.ImageTransparentColor = Color.Black;

            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.addToolStripMenuItem.Text = "Добавить";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.AddToolStripMenuItemClick);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Image = global::Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput.Properties.Resources.edit;
            this.editToolStripMenuItem.ImageTransparentColor = Color.Black;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.editToolStripMenuItem.Text = "Изменить";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.EditToolStripMenuItemClick);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput.Properties.Resources.delete;
            this.deleteToolStripMenuItem.ImageTransparentColor = Color.Black;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.deleteToolStripMenuItem.Text = "Удалить";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItemClick);
            // 
            // emailNewsDS
            // 
            this.emailNewsDS.DataSource = typeof(EmailConfigurationRule);
            // 
            // heroLabel
            // 
            this.heroLabel.AutoSize = true;
            this.heroLabel.Location = new System.Drawing.Point(96, 79);
            this.heroLabel.Name = "heroLabel";
            this.heroLabel.Size = new System.Drawing.Size(35, 13);
            this.heroLabel.TabIndex = 0;
            this.heroLabel.Text = "label1";
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblFormat.Location = new System.Drawing.Point(3, 0);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(96, 26);
            this.lblFormat.TabIndex = 5;
            this.lblFormat.Text = "Формат новости:";
            this.lblFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbSelectFormat
            // 
            this.cbSelectFormat.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.emailNewsOutputConfigurationBindingSource1, "NewsFormatType", true));
            this.cbSelectFormat.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.emailNewsOutputConfigurationBindingSource2, "NewsFormatType", true));
            this.cbSelectFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSelectFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSelectFormat.FormattingEnabled = true;
            this.cbSelectFormat.Location = new System.Drawing.Point(132, 3);
            this.cbSelectFormat.Name = "cbSelectFormat";
            this.cbSelectFormat.Size = new System.Drawing.Size(219, 21);
            this.cbSelectFormat.TabIndex = 6;
            // 
            // emailNewsOutputConfigurationBindingSource1
            // 
            this.emailNewsOutputConfigurationBindingSource1.DataSource = typeof(EmailNewsOutputConfiguration);
            // 
            // emailNewsOutputConfigurationBindingSource2
            // 
            this.emailNewsOutputConfigurationBindingSource2.DataSource = typeof(EmailNewsOutputConfiguration);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.72316F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 63.27684F));
            this.tableLayoutPanel1.Controls.Add(this.lblFormat, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbSelectFormat, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(354, 26);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // pnlLine
            // 
            this.pnlLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLine.Location = new System.Drawing.Point(0, 26);
            this.pnlLine.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pnlLine.Name = "pnlLine";
            this.pnlLine.Size = new System.Drawing.Size(354, 1);
            this.pnlLine.TabIndex = 8;
            // 
            // formatsDS
            // 
            this.formatsDS.DataSource = typeof(NewsFormatInfo);
            // 
            // emailNewsOutputConfigurationBindingSource
            // 
            this.emailNewsOutputConfigurationBindingSource.DataSource = typeof(EmailNewsOutputConfiguration);
            // 
            // RulesListContol
            // 
            this.AddRuleButtonVisible = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "RulesListContol";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.personalDataGridView)).EndInit();
            this.ruleContentMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsOutputConfigurationBindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsOutputConfigurationBindingSource2)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.formatsDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailNewsOutputConfigurationBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Unlike the other constructor, this one builds no working list and attaches no RowsAdded
        /// handler, so emailNewsDS keeps only its type-level data source.
        /// </summary>
        public RulesListContol()
        {
            InitializeComponent();
            AddRuleButtonVisible = true;

            // The data source is set before SelectedItem, because a ComboBox can only select an
            // item that is already among its items.
            cbSelectFormat.DataSource = Enum.GetValues(typeof(NewsOutputFormatTypes));
            // Requires that Configuration is already an EmailNewsOutputConfiguration, or the cast
            // throws.
            cbSelectFormat.SelectedItem = ((EmailNewsOutputConfiguration) Configuration).NewsFormatType;
        }

        /// <summary>
        /// Main constructor. Every step below reads Configuration, so the assignment must come
        /// first.
        /// </summary>
        public RulesListContol(EmailNewsOutputConfiguration configuration)
            : base(configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            InitializeComponent();
            Configuration = configuration;
            // The working list must exist before it is given to emailNewsDS, because the grid
            // binds to that instance.
            FillConfigurationRulesList();
            emailNewsDS.DataSource = configurationRulesList;
            AddRuleButtonVisible = true;

            // The combo holds raw enum values, which is why CloseAndSync can cast SelectedItem
            // straight back.
            cbSelectFormat.DataSource = Enum.GetValues(typeof(NewsOutputFormatTypes));
            cbSelectFormat.SelectedItem = ((EmailNewsOutputConfiguration)Configuration).NewsFormatType;
            // Attached after binding, so rows added later through emailNewsDS.Add get their button
            // caption from this handler.
            personalDataGridView.RowsAdded += PersonalDataGridViewRowsAdded;
        }

        /// <summary>
        /// ConfigurationRules returns a new array that still shares the rule objects, so each rule
        /// is cloned here. Without the clones, edits made in the dialog would change the stored
        /// configuration even when the user later cancels the whole control.
        /// </summary>
        private void FillConfigurationRulesList()
        {
            configurationRulesList = new List<EmailConfigurationRule>();
            foreach (var configurationRule in ((EmailNewsOutputConfiguration)Configuration).ConfigurationRules)
            {
                configurationRulesList.Add((EmailConfigurationRule) configurationRule.Clone());
            }
        }

        /// <summary>
        /// Builds a new two-entry array on each call, pairing Html and Text3 with their display
        /// text.
        /// </summary>
        private NewsFormatInfo[] GetFormatTypes()
        {
            return new NewsFormatInfo[]
                       {
                           new NewsFormatInfo() {Type = NewsOutputFormatTypes.Html, Description = "Html"},
                           new NewsFormatInfo() {Type = NewsOutputFormatTypes.Text3, Description = "Text3"}
                       };
        }

        /// <summary>
        /// Copies the working list and the selected format into the configuration. The cast assumes
        /// an item is selected.
        /// </summary>
        private void CloseAndSync()
        {
            // The configuration's ConfigurationRules setter copies the array into a list of its
            // own, so the configuration ends up holding the working rule objects themselves, not
            // further clones.
            var emailNewsOutputConfiguration = (EmailNewsOutputConfiguration) Configuration;
            List<EmailConfigurationRule> emailConfigurationList = new List<EmailConfigurationRule>();
            foreach (var configurationRule in configurationRulesList)
            {
                emailConfigurationList.Add(configurationRule);
            }

            emailNewsOutputConfiguration.ConfigurationRules = emailConfigurationList.ToArray();
            // SelectedItem is a boxed NewsOutputFormatTypes value from Enum.GetValues, so it
            // unboxes directly to the enum.
            emailNewsOutputConfiguration.NewsFormatType = (NewsOutputFormatTypes) cbSelectFormat.SelectedItem;
        }

        /// <summary>
        /// The button column has no bound property, so each new row gets its "..." caption here. A
        /// batch of 3 rows from index 5 fills rows 5, 6 and 7.
        /// </summary>
        private void PersonalDataGridViewRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // The range runs from RowIndex up to but not including RowIndex + RowCount.
            var i = e.RowIndex;
            var imax = i + e.RowCount;

            while (i < imax)
            {
                personalDataGridView.Rows[i].Cells[EditBtnColumn.Name].Value = "...";
                i++;
            }
        }

        private void PersonalDataGridViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the button cell of a real row open the editor; header clicks have
            // RowIndex -1.
            DataGridViewColumn editColumn = personalDataGridView.Columns[EditBtnColumn.Name];
            // If no column is found under that name, the filter is skipped and every click goes on
            // to the editor.
            if (editColumn != null)
            {
                if (e.RowIndex < 0 || e.ColumnIndex != editColumn.Index)
                {
                    return;
                }
            }

            // A fresh args object with the same column and row is passed, so the editor sees only
            // the row index it needs.
            PersonalDataGridViewCellDoubleClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
        }

        /// <summary>
        /// A null e means a new rule. Otherwise the rule is edited in place and a clone is kept so
        /// Cancel can restore it.
        /// </summary>
        private void PersonalDataGridViewCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            EmailConfigurationRule configurationRule = null;
            EmailConfigurationRule savedConfigurationRule = null;
            if (e != null)
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                configurationRule = configurationRulesList[e.RowIndex];
                savedConfigurationRule = (EmailConfigurationRule) configurationRule.Clone();
            }
            else
            {
                configurationRule = new EmailConfigurationRule();
            }

            // The feed list is put on the rule before the form opens, so the form can offer the
            // current feeds.
            configurationRule.NewsFeeds = ((EmailNewsOutputConfiguration) Configuration).Feeds;
            // The second argument marks a new rule. The third is true only while the list holds at
            // least two rules, which is the same condition DeleteToolStripMenuItemClick requires.
            ConfigurationRuleForm ruleForm = new ConfigurationRuleForm(configurationRule, e == null, emailNewsDS.Count > 1);
            var result = ruleForm.ShowDialog();
            switch (result)
            {
                case DialogResult.Cancel:
                    // A new rule has no saved copy, so Cancel simply drops it.
                    if (savedConfigurationRule == null)
                    {
                        return;
                    }

                    // The saved values are copied back into the same object, so the grid row keeps
                    // its reference and shows the restored values.
                    savedConfigurationRule.CopyTo(configurationRule);

                    break;
                // A new rule joins the list once the form confirms it.
                case DialogResult.OK:
                    if (savedConfigurationRule == null)
                    {
                        // Adding through emailNewsDS also appends to configurationRulesList and
                        // raises RowsAdded, which gives the new row its "..." caption.
                        emailNewsDS.Add(configurationRule);
                    }

                    break;
                // Ignore is the form's request to remove the rule from the list.
                case DialogResult.Ignore:
                    // The form's rule is removed from the list. For a rule that was never added,
                    // the list contains nothing to remove.
                    emailNewsDS.Remove(ruleForm.ConfigurationRule);

                    break;
            }
        }

        /// <summary>
        /// Unlike the edit path, the feeds are set in the initializer, and a Cancel needs no
        /// restore because the rule is not in the list yet.
        /// </summary>
        private void AddToolStripMenuItemClick(object sender, EventArgs e)
        {
            EmailConfigurationRule configurationRule = new EmailConfigurationRule()
                                                           {NewsFeeds = ((EmailNewsOutputConfiguration) Configuration).Feeds};
            ConfigurationRuleForm ruleForm = new ConfigurationRuleForm(configurationRule, true, emailNewsDS.Count > 1);
            var result = ruleForm.ShowDialog();
            // The rule is added only when the form confirms it and still reports it as new.
            if (result == DialogResult.OK && ruleForm.IsNew)
            {
                emailNewsDS.Add(configurationRule);
            }

            // Forces the grid to repaint any rows that were invalidated by the add.
            personalDataGridView.Update();
        }

        private void EditToolStripMenuItemClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so the first selected cell identifies the only selected row.
            if (personalDataGridView.SelectedCells.Count > 0)
            {
                // Column 0 is passed because the edit handler uses only the row index.
                DataGridViewCellEventArgs cellEventArgs = new DataGridViewCellEventArgs(0, personalDataGridView.SelectedCells[0].RowIndex);
                PersonalDataGridViewCellDoubleClick(sender, cellEventArgs);
            }
            else
            {
                // With no selection the editor opens for a new rule.
                PersonalDataGridViewCellDoubleClick(sender, null);
            }
        }

        /// <summary>
        /// Converts the screen position of the mouse into grid coordinates and hit-tests it. This
        /// works because the menu opens at the cursor.
        /// </summary>
        private bool IsCursorOver()
        {
            var click = personalDataGridView.PointToClient(Cursor.Position);
            var ht = personalDataGridView.HitTest(click.X, click.Y);

            // Rows start at 0, so -1 means the cursor is over a header or empty space.
            return ht.RowIndex > -1;
        }

        /// <summary>
        /// Add stays enabled in every case, so a rule can be added from an empty area of the grid.
        /// </summary>
        private void RuleContentMenuOpening(object sender, CancelEventArgs e)
        {
            // Edit and delete are offered only when the menu opens over a row.
            if (IsCursorOver())
            {
                editToolStripMenuItem.Enabled = true;
                deleteToolStripMenuItem.Enabled = true;
            }
            else
            {
                editToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Enabled = false;
            }
        }

        private void DeleteToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Deleting is refused while only one rule is left, so the list never becomes empty
            // this way.
            if (personalDataGridView.SelectedCells.Count > 0 && emailNewsDS.Count > 1)
            {
                // The grid is bound to configurationRulesList, so a row index is also an index
                // into that list.
                var deletedRule = configurationRulesList[personalDataGridView.SelectedCells[0].RowIndex];
                if (deletedRule != null)
                {
                    emailNewsDS.Remove(deletedRule);
                }
            }
        }

        /// <summary>
        /// On OK the working list and the selected format are written back before the base handling
        /// runs.
        /// </summary>
        protected override void OnOkClick()
        {
            // The configuration is updated before the base OK handling runs, so that handling sees
            // the edited rules.
            CloseAndSync();
            base.OnOkClick();
        }

        /// <summary>
        /// The base class shows an add-rule button because AddRuleButtonVisible is set, and this
        /// override routes it to the same path as the Add menu item.
        /// </summary>
        protected override void OnAddRuleButton()
        {
            AddToolStripMenuItemClick(this, new EventArgs());
        }


    }

    #region map structures

    internal class NewsInfo
    {
        #region private fields

        #endregion private fields

        #region constructor
        #endregion constructor

        #region public properties

        #endregion public properties
    }

    /// <summary>
    /// Pairs a format value with its display text. formatsDS is typed to this class, and
    /// GetFormatTypes creates instances of it.
    /// </summary>
    internal class NewsFormatInfo
    {
        #region constructor
        #endregion constructor

        #region public properties
        public NewsOutputFormatTypes Type { get; set; }

        public string Description { get; set; }
        #endregion public properties
    }
    #endregion map structures
}
