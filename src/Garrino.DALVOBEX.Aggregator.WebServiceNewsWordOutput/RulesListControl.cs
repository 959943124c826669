/*
 * Shows the Word output rules of a WordNewsOutputConfiguration in a grid and lets the user add,
 * edit and remove them through ConfigurationRuleForm dialogs. The configuration constructor copies
 * the rules into configurationRulesList and binds that list through wordNewsDS, so additions and
 * removals change only the list. Field edits, however, change the same rule objects the
 * configuration holds. Cell clicks, the context menu and the add-rule button all lead into either
 * the double-click handler or AddToolStripMenuItemClick. OnOkClick then writes the list back as
 * the configuration's rule array.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using NewsFeed = Garrino.DALVOBEX.Aggregator.Public.BaseTypes.NewsFeed;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput.Properties;
using System.Configuration;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;

#endregion


namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput
{
    public partial class RulesListControl : Public.Forms.ConfigurationControlBase
    {
        /// <summary>
        /// The grid is bound to this list through wordNewsDS, so a grid row index is also an index
        /// into this list. Removing through the binding source removes from this list too.
        /// </summary>
        private List<WordConfigurationRule> configurationRulesList; // копия правил вывода, позволяющая делать сопоставления значениям в datagridview

        public RulesListControl()
        {
            InitializeComponent();

            // This constructor loads no rules, binds no data source and does not hook RowsAdded.
            AddRuleButtonVisible = true;
        }

        public RulesListControl(WordNewsOutputConfiguration configuration)
            : base(configuration)
        {
            InitializeComponent();

            Configuration = configuration;
            // The list must be filled before it becomes the data source, because binding reads it
            // at once.
            FillConfigurationRulesList();
            wordNewsDS.DataSource = configurationRulesList;
            AddRuleButtonVisible = true;
            // The handler is attached after binding, so the "..." labels are set only for rows
            // added later.
            rulesDataGridView.RowsAdded += RulesDataGridViewRowsAdded;

        }

        private void FillConfigurationRulesList()
        {
            configurationRulesList = new List<WordConfigurationRule>();
            foreach (var rule in ((WordNewsOutputConfiguration)Configuration).ConfigurationRules)
            {
                // Rules are added by reference, so editing one edits the object in the
                // configuration's array too.
                configurationRulesList.Add(rule);
            }
        }
        
        private void CloseAndSync()
        {           
            // A new array replaces the configuration's array. This is how additions and removals
            // made through wordNewsDS reach the configuration.
            List<WordConfigurationRule> rules = new List<WordConfigurationRule>();
            foreach (var cRule in configurationRulesList)
            {
                rules.Add(cRule);
            }
            ((WordNewsOutputConfiguration)Configuration).ConfigurationRules = rules.ToArray();
        }

        private void RulesDataGridViewRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex, count = e.RowIndex + e.RowCount; i < count; i++)
            {
                // Every new row gets "..." as the edit button's text. For example, RowIndex 2 and
                // RowCount 3 fill rows 2, 3 and 4.
                rulesDataGridView.Rows[i].Cells[EditBtnColumn.Name].Value = "...";
            }
        }

        private void RulesDataGridViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            var editButtonColumn = rulesDataGridView.Columns[EditBtnColumn.Name];
            if (editButtonColumn != null)
            {
                // Header clicks have RowIndex -1 and are dropped here. If the edit column is
                // missing, every click is forwarded, and the double-click handler then rejects
                // header rows.
                if (e.RowIndex < 0 || e.ColumnIndex != editButtonColumn.Index)
                {
                    return;
                }
            }
            RulesDataGridViewCellDoubleClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
        }

        /// <summary>
        /// A null e stands for a new rule, and the form gets true as its second argument. snapshot then
        /// stays null, so Cancel has nothing to restore.
        /// </summary>
        private void RulesDataGridViewCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            WordConfigurationRule config = null;
            WordConfigurationRule snapshot = null;
            if (e != null)
            {
                if (e.RowIndex < 0)
                {
                    return;
                }
                // The row index is used directly as a list index, which relies on the list being
                // the grid's binding source.
                config = configurationRulesList[e.RowIndex];
                // The clone keeps the rule's values from before the dialog edits it in place.
                snapshot = (WordConfigurationRule)config.Clone();
            }
            else
            {
                config = new WordConfigurationRule { NewsFeeds = ((WordNewsOutputConfiguration)Configuration).Feeds };
            }
            // The third argument is true only when more than one rule is bound.
            var configurationRuleForm = new ConfigurationRuleForm(config, (e == null), (wordNewsDS.Count > 1));
            var dialogResult = configurationRuleForm.ShowDialog();

            switch (dialogResult)
            {
                case DialogResult.Cancel:
                    {
                        if (snapshot != null)
                            snapshot.CopyTo(config);
                        break;
                    }
                case DialogResult.Ignore:
                    {
                        // The form was given config, so this removes the rule being edited from
                        // both the grid and the list.
                        wordNewsDS.Remove(configurationRuleForm.ConfigurationRule);
                        break;
                    }
                case DialogResult.OK:
                    {
                        // A new rule joins the list on OK; an edited one is in it already.
                        if (e == null)
                            wordNewsDS.Add(config);
                        break;
                    }

            }
            configurationRuleForm.Dispose();

        }

        private void AddToolStripMenuItemClick(object sender, EventArgs e)
        {
            var newConfig = new WordConfigurationRule { NewsFeeds = ((WordNewsOutputConfiguration)Configuration).Feeds };
            var configurationRuleForm = new ConfigurationRuleForm(newConfig, true, (wordNewsDS.Count > 1));
            var dialogResult = configurationRuleForm.ShowDialog();
            // The rule is added only if the form still reports IsNew on OK.
            if (dialogResult == DialogResult.OK && configurationRuleForm.IsNew)
               wordNewsDS.Add(newConfig);
            configurationRuleForm.Dispose();
            // Update makes the grid repaint the row that was just added.
            rulesDataGridView.Update();
        }

        private void EditToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (rulesDataGridView.SelectedCells.Count > 0)
            {
                // Column 0 is passed because the double-click handler looks only at the row index.
                var eventArgs = new DataGridViewCellEventArgs(0, rulesDataGridView.SelectedCells[0].RowIndex);
                RulesDataGridViewCellDoubleClick(sender, eventArgs);
            }
            else
            {
                // With no cell selected, the edit command opens a dialog for a new rule.
                RulesDataGridViewCellDoubleClick(sender, null);
            }
        }

        private bool IsCursorOver()
        {
            var location = rulesDataGridView.PointToClient(Cursor.Position);
            var hitTestInfo = rulesDataGridView.HitTest(location.X, location.Y);
            // HitTest gives RowIndex -1 over headers and empty space, so only data rows count.
            return (hitTestInfo.RowIndex > -1);
        }

        private void RuleContentMenuOpening(object sender, CancelEventArgs e)
        {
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
            if (rulesDataGridView.SelectedCells.Count > 0)
            {
                // The last rule cannot be deleted. For example, with three rules and row 1
                // selected, configurationRulesList[1] is removed; with one rule, nothing happens.
                if (wordNewsDS.Count > 1)
                {
                    var configRule = configurationRulesList[rulesDataGridView.SelectedCells[0].RowIndex];
                    if (configRule != null)
                    {
                        wordNewsDS.Remove(configRule);
                    }
                }
            }
        }

        protected override void OnOkClick()
        {
            // Syncing must come before the base handler so that the configuration holds the final
            // rules when it runs.
            CloseAndSync();

            base.OnOkClick();
        }

        protected override void OnAddRuleButton()
        {
            // The add-rule button uses the same path as the context menu's add item.
            AddToolStripMenuItemClick(this, new EventArgs());
        }
    }
}
