/*
 * Shows the configuration's XmlConfigurationRule objects in a read-only grid and lets the user
 * add, edit and delete them through ConfigurationRuleForm dialogs. The dialogs open from a context
 * menu, a "..." button column, a double-click or the base class's add-rule button. The configuring
 * constructor copies the rules into a working list, which a BindingSource feeds to the grid.
 * Clicks, menu items and the add button all lead to the same dialog code, which changes that list.
 * OnOkClick writes the list back to the configuration as a new array.
 */
namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Garrino.DALVOBEX.Aggregator.Public.Forms;

    public class RulesListControl : ConfigurationControlBase
    {
        private System.ComponentModel.IContainer components;
        private Label headerLabel;
        private BindingSource xmlNewsDS;
        private DataGridView rulesDataGridView;
        private ContextMenuStrip ruleContentMenu;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private Label heroLabel;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewButtonColumn EditBtnColumn;

        /// <summary>
        /// Filled only by the constructor that takes a configuration and stays null after the
        /// parameterless one, so handlers that index it rely on that constructor. A grid row index
        /// is also its list index.
        /// </summary>
        private List<XmlConfigurationRule> configurationRulesList;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            headerLabel = new Label();
            rulesDataGridView = new DataGridView();
            ruleContentMenu = new ContextMenuStrip(components);
            addToolStripMenuItem = new ToolStripMenuItem();
            editToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            xmlNewsDS = new BindingSource(components);
            heroLabel = new Label();
            dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            Column1 = new DataGridViewTextBoxColumn();
            EditBtnColumn = new DataGridViewButtonColumn();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rulesDataGridView)).BeginInit();
            ruleContentMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(xmlNewsDS)).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(headerLabel);
            panel1.Controls.Add(rulesDataGridView);
            panel1.Size = new System.Drawing.Size(380, 301);
            // 
            // headerLabel
            // 
            headerLabel.AutoSize = true;
            headerLabel.Location = new System.Drawing.Point(12, 10);
            headerLabel.Name = "headerLabel";
            headerLabel.Size = new System.Drawing.Size(163, 13);
            headerLabel.TabIndex = 3;
            headerLabel.Text = "Правила сохранения новостей";
            // 
            // rulesDataGridView
            // 
            rulesDataGridView.AllowUserToAddRows = false;
            rulesDataGridView.AllowUserToDeleteRows = false;
            rulesDataGridView.AutoGenerateColumns = false;
            rulesDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            rulesDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            rulesDataGridView.Columns.AddRange(new DataGridViewColumn[] {
            dataGridViewTextBoxColumn5,
            Column1,
            EditBtnColumn});
            rulesDataGridView.ContextMenuStrip = ruleContentMenu;
            rulesDataGridView.DataSource = xmlNewsDS;
            rulesDataGridView.GridColor = System.Drawing.SystemColors.InactiveCaption;
            rulesDataGridView.Location = new System.Drawing.Point(3, 29);
            rulesDataGridView.MultiSelect = false;
            rulesDataGridView.Name = "rulesDataGridView";
            rulesDataGridView.ReadOnly = true;
            rulesDataGridView.RowHeadersVisible = false;
            rulesDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            rulesDataGridView.Size = new System.Drawing.Size(374, 260);
            rulesDataGridView.TabIndex = 4;
            rulesDataGridView.CellClick += new DataGridViewCellEventHandler(RulesDataGridViewCellClick);
            rulesDataGridView.CellDoubleClick += new DataGridViewCellEventHandler(RulesDataGridViewCellDoubleClick);
            // 
            // ruleContentMenu
            // 
            ruleContentMenu.Items.AddRange(new ToolStripItem[] {
            addToolStripMenuItem,
            editToolStripMenuItem,
            deleteToolStripMenuItem});
            ruleContentMenu.Name = "ruleContentMenu";
            ruleContentMenu.Size = new System.Drawing.Size(129, 70);
            ruleContentMenu.Opening += new System.ComponentModel.CancelEventHandler(RuleContentMenuOpening);
            // 
            // addToolStripMenuItem
            // 
            addToolStripMenuItem.Image = Properties.Resources.newdoc;
            addToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            addToolStripMenuItem.Name = "addToolStripMenuItem";
            addToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            addToolStripMenuItem.Text = "Добавить";
            addToolStripMenuItem.Click += new EventHandler(AddToolStripMenuItemClick);
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.Image = Properties.Resources.edit;
            editToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            editToolStripMenuItem.Text = "Изменить";
            editToolStripMenuItem.Click += new EventHandler(EditToolStripMenuItemClick);
            // 
            // deleteToolStripMenuItem
            // 
            deleteToolStripMenuItem.Image = Properties.Resources.delete;
            deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            deleteToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            deleteToolStripMenuItem.Text = "Удалить";
            deleteToolStripMenuItem.Click += new EventHandler(DeleteToolStripMenuItemClick);
            // 
            // xmlNewsDS
            // 
            xmlNewsDS.DataSource = typeof(XmlConfigurationRule);
            // 
            // heroLabel
            // 
            heroLabel.AutoSize = true;
            heroLabel.Location = new System.Drawing.Point(96, 79);
            heroLabel.Name = "heroLabel";
            heroLabel.Size = new System.Drawing.Size(35, 13);
            heroLabel.TabIndex = 0;
            heroLabel.Text = "label1";
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewTextBoxColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn5.DataPropertyName = "SelectedFeedName";
            dataGridViewTextBoxColumn5.HeaderText = "Лента";
            dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            dataGridViewTextBoxColumn5.ReadOnly = true;
            dataGridViewTextBoxColumn5.Width = 63;
            // 
            // Column1
            // 
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column1.DataPropertyName = "NewsFolder";
            Column1.HeaderText = "Место сохранения";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // 
            // EditBtnColumn
            // 
            EditBtnColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            EditBtnColumn.FillWeight = 23F;
            EditBtnColumn.HeaderText = "";
            EditBtnColumn.MinimumWidth = 23;
            EditBtnColumn.Name = "EditBtnColumn";
            EditBtnColumn.ReadOnly = true;
            EditBtnColumn.Width = 23;
            // 
            // RulesListControl
            // 
            AddRuleButtonVisible = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Name = "RulesListControl";
            Size = new System.Drawing.Size(390, 340);
            Controls.SetChildIndex(panel1, 0);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rulesDataGridView)).EndInit();
            ruleContentMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(xmlNewsDS)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Builds the controls only; no rule list is bound and new rows get no button caption.
        /// </summary>
        public RulesListControl()
        {
            InitializeComponent();
            AddRuleButtonVisible = true;
        }

        public RulesListControl(XmlNewsOutputConfiguration config)
            : base(config)
        {
            InitializeComponent();
            Configuration = config;
            FillConfigurationRulesList();

            // The grid works on a separate list holding the same rule objects. Field edits reach
            // those objects at once, but additions and removals reach the configuration only in
            // CloseAndSync on OK.
            xmlNewsDS.DataSource = configurationRulesList;
            AddRuleButtonVisible = true;
            
            // Subscribed only in this constructor, so only a configured control gives new rows
            // their "..." caption.
            rulesDataGridView.RowsAdded += RulesDataGridViewRowsAdded;
        }

        /// <summary>
        /// ConfigurationRules returns a copy of the array, but the rule objects inside it are
        /// shared, so editing a rule's fields changes the configuration's own rule at once.
        /// </summary>
        private void FillConfigurationRulesList()
        {
            configurationRulesList = new List<XmlConfigurationRule>();
            foreach (XmlConfigurationRule rule in ((XmlNewsOutputConfiguration)Configuration).ConfigurationRules)
            {
                configurationRulesList.Add(rule);
            }
        }

        /// <summary>
        /// Copies the working list in grid order into a new array; the setter copies it again into
        /// its own list. Rules removed in the grid drop out here, and added ones join.
        /// </summary>
        private void CloseAndSync()
        {
            List<XmlConfigurationRule> newRules = new List<XmlConfigurationRule>();
            foreach (var rule in configurationRulesList)
            {
                newRules.Add(rule);
            }
            ((XmlNewsOutputConfiguration)Configuration).ConfigurationRules = newRules.ToArray();
        }



        void RulesDataGridViewRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // The range runs from the first added row up to the row count, exclusive. For RowIndex
            // 2 and RowCount 3, rows 2, 3 and 4 get the caption.
            for (int i = e.RowIndex, n = e.RowIndex + e.RowCount; i < n; i++)
            {
                // The button column has no bound property, so each new row gets its "..." caption
                // here.
                rulesDataGridView.Rows[i].Cells[EditBtnColumn.Name].Value = "...";
            }
        }

        void RulesDataGridViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewColumn editColumn = rulesDataGridView.Columns[EditBtnColumn.Name];
            // If no column with the button column's name is found, the checks are skipped and a
            // click on any cell, even a header, goes on to the editor.
            if (editColumn != null)
            {
                // A row index of -1 means a header click. Only clicks on the button column of a
                // data row open the editor.
                if (e.RowIndex < 0)
                    return;
                if (e.ColumnIndex != editColumn.Index)
                    return;
            }
            RulesDataGridViewCellDoubleClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
        }

        /// <summary>
        /// Shared editor path: a null argument means create a new rule, while a row argument means
        /// edit the rule at that list index.
        /// </summary>
        void RulesDataGridViewCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            XmlConfigurationRule rule = null;
            XmlConfigurationRule ruleCopy = null;
            if (e != null)
            {
                if (e.RowIndex < 0)
                    return;
                // The grid row index is used directly as the list index. This relies on rows
                // keeping the list's order.
                rule = configurationRulesList[e.RowIndex];
                ruleCopy = (XmlConfigurationRule)rule.Clone();
            }
            else
            {
                // A new rule gets the configuration's Feeds array, so the form has feeds to list.
                rule = new XmlConfigurationRule() { NewsFeeds = ((XmlNewsOutputConfiguration)Configuration).Feeds };
            }
            // The last argument allows deletion from the form only while more than one rule
            // exists, so at least one rule is always kept.
            var ruleForm = new ConfigurationRuleForm(rule, e == null, xmlNewsDS.Count > 1);

            var result = ruleForm.ShowDialog();

            switch (result)
            {
                // Edits go into the listed rule object itself, so on Cancel the clone taken before
                // the dialog is copied back to undo them. A new rule has no clone and is left as
                // it is.
                case DialogResult.Cancel:
                    if (ruleCopy != null)
                        ruleCopy.CopyTo(rule);
                    break;
                case DialogResult.Ignore:
                    // Removing through the binding source also removes the rule from
                    // configurationRulesList, which is its data source.
                    xmlNewsDS.Remove(ruleForm.ConfigurationRule); 
                    break;
                case DialogResult.OK:
                    // A new rule joins the list on OK; an edited one is in it already.
                    if (e == null)
                        xmlNewsDS.Add(rule);
                    break;
                default:
                    break;
            }
            // The form is disposed only after its result and ConfigurationRule have been read.
            ruleForm.Dispose();

        }

        /// <summary>
        /// Unlike the null path of the double-click handler, this also checks the form's IsNew flag
        /// before adding the rule.
        /// </summary>
        private void AddToolStripMenuItemClick(object sender, EventArgs e)
        {
            var newRule = new XmlConfigurationRule() { NewsFeeds = ((XmlNewsOutputConfiguration)Configuration).Feeds };

            var ruleForm = new ConfigurationRuleForm(newRule, true, xmlNewsDS.Count > 1);
            var result = ruleForm.ShowDialog();
            // The rule is added only if the form was confirmed and still reports it as new.
            if (result == DialogResult.OK && ruleForm.IsNew)
                xmlNewsDS.Add(newRule);
            ruleForm.Dispose();
            // Repaints any invalidated part of the grid after the list may have grown.
            rulesDataGridView.Update();
        }

        /// <summary>
        /// With no selected cell there is no row to edit, so a null argument makes the handler
        /// create a new rule instead.
        /// </summary>
        void EditToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (rulesDataGridView.SelectedCells.Count > 0)
            {
                // Only the row matters here. Column 0 is just a placeholder for the event
                // arguments.
                var args = new DataGridViewCellEventArgs(0, rulesDataGridView.SelectedCells[0].RowIndex);
                RulesDataGridViewCellDoubleClick(sender, args);
            }
            else
                RulesDataGridViewCellDoubleClick(sender, null);
        }


        private bool IsCursorOver()
        {
            // Uses the cursor position at the moment the menu opens, not the position of an
            // earlier click.
            System.Drawing.Point point = rulesDataGridView.PointToClient(Cursor.Position);
            var info = rulesDataGridView.HitTest(point.X, point.Y);
            // HitTest returns -1 when no data row is under the cursor, such as over the header or
            // empty area.
            return info.RowIndex > -1;
        }

        void RuleContentMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Edit and Delete are enabled only over a data row; Add is never disabled here.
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

        void DeleteToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (rulesDataGridView.SelectedCells.Count > 0)
            {
                // Deletion is refused while only one rule remains.
                if (xmlNewsDS.Count > 1)
                {
                    // MultiSelect is off and selection covers full rows, so the first selected
                    // cell gives the one selected row.
                    XmlConfigurationRule ruleToRemove = configurationRulesList[rulesDataGridView.SelectedCells[0].RowIndex];
                    if (ruleToRemove != null)
                    {
                        xmlNewsDS.Remove(ruleToRemove);
                    }
                }
            }

        }

        protected override void OnOkClick()
        {
            // The working list is written back before the base handler runs, so the configuration
            // already holds the updated rules when it does.
            CloseAndSync();
            base.OnOkClick();
        }

        protected override void OnAddRuleButton()
        {
            // The base class's add-rule button follows the same path as the Add menu item.
            AddToolStripMenuItemClick(this, new EventArgs());
        }


    }
}
