using System.ComponentModel;
using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput
{
    partial class RulesListControl
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.headerLabel = new System.Windows.Forms.Label();
            this.rulesDataGridView = new System.Windows.Forms.DataGridView();
            this.ruleContentMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wordNewsDS = new System.Windows.Forms.BindingSource(this.components);
            this.heroLabel = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EditBtnColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rulesDataGridView)).BeginInit();
            this.ruleContentMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wordNewsDS)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.headerLabel);
            this.panel1.Controls.Add(this.rulesDataGridView);
            this.panel1.Size = new System.Drawing.Size(380, 301);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Location = new System.Drawing.Point(12, 10);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(163, 13);
            this.headerLabel.TabIndex = 3;
            this.headerLabel.Text = "Правила сохранения новостей";
            // 
            // rulesDataGridView
            // 
            this.rulesDataGridView.AllowUserToAddRows = false;
            this.rulesDataGridView.AllowUserToDeleteRows = false;
            this.rulesDataGridView.AutoGenerateColumns = false;
            this.rulesDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.rulesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.rulesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.Column1,
            this.EditBtnColumn});
            this.rulesDataGridView.ContextMenuStrip = this.ruleContentMenu;
            this.rulesDataGridView.DataSource = this.wordNewsDS;
            this.rulesDataGridView.GridColor = System.Drawing.SystemColors.InactiveCaption;
            this.rulesDataGridView.Location = new System.Drawing.Point(3, 29);
            this.rulesDataGridView.MultiSelect = false;
            this.rulesDataGridView.Name = "rulesDataGridView";
            this.rulesDataGridView.ReadOnly = true;
            this.rulesDataGridView.RowHeadersVisible = false;
            this.rulesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.rulesDataGridView.Size = new System.Drawing.Size(374, 260);
            this.rulesDataGridView.TabIndex = 4;
            this.rulesDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.RulesDataGridViewCellClick);
            this.rulesDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.RulesDataGridViewCellDoubleClick);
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
            this.addToolStripMenuItem.Image = global::Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput.Properties.Resources.newdoc;
            this.addToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.addToolStripMenuItem.Text = "Добавить";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.AddToolStripMenuItemClick);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Image = global::Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput.Properties.Resources.edit;
            this.editToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.editToolStripMenuItem.Text = "Изменить";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.EditToolStripMenuItemClick);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput.Properties.Resources.delete;
            this.deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.deleteToolStripMenuItem.Text = "Удалить";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItemClick);
            // 
            // wordNewsDS
            // 
            this.wordNewsDS.DataSource = typeof(WordConfigurationRule);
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
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn5.DataPropertyName = "SelectedFeedName";
            this.dataGridViewTextBoxColumn5.HeaderText = "Лента";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 63;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column1.DataPropertyName = "NewsFolder";
            this.Column1.HeaderText = "Место сохранения";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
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
            // RulesListControl
            // 
            this.AddRuleButtonVisible = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "RulesListControl";
            this.Size = new System.Drawing.Size(390, 340);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rulesDataGridView)).EndInit();
            this.ruleContentMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wordNewsDS)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Label headerLabel;
        private BindingSource wordNewsDS;
        private DataGridView rulesDataGridView;
        private ContextMenuStrip ruleContentMenu;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private Label heroLabel;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewButtonColumn EditBtnColumn;
    }
}
