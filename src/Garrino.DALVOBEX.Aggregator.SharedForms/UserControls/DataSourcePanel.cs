/*
 * Shows one data source as a panel: its name and configuration string bound through
 * formDataSource, a settings button, a table with one row per output format, and a link that shows
 * or hides the inactive formats. The constructor binds the model and builds the first rows. After
 * that, the link and the row events drive all changes. The show-inactive flag for each source is
 * kept in Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary under the source's
 * PluginKey, so it is shared with the rest of the application. Status events from the rows come
 * back to this panel, which refreshes the source, installs it when needed, and raises
 * OnPluginInstalled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Exceptions;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    /// <summary>
    /// Панель для отображения параметров источника данных.
    /// </summary>
    public class DataSourcePanel : PluginControlBase
    {
        private IContainer components;
        private Panel pnlFilter;
        private Panel pnlContent;
        /// <summary>
        /// Row 0 holds the three header panels. Every other child is an OutputFormatItem, and the
        /// helpers below tell the two apart by type alone.
        /// </summary>
        private TableLayoutPanel pnlOutputFormats;
        private Panel pnlSettingsHeader;
        private Panel pnlCheckBoxHeader;
        private Panel pnlFormatHeader;
        private Label lblOutputFormatsHeader;
        private Label lblSettingsHeader;
        private Label lblConfigString;
        private Button btnSettings;
        private LinkLabel lblFilterOutputFormats;
        private Label lblAccessParam;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblTitle;
        private Panel pnlSeparator;

        #region Properties
        
        /// <summary>
        /// Модель источника данных, параметры которой отображаются.
        /// </summary>
        private PluginDataModel PluginModel
        {
            get
            {
                // Falls back to a fresh empty model when the binding source holds no
                // PluginDataModel, so callers never get null. Changes to that fallback model are
                // not kept.
                return formDataSource.DataSource as PluginDataModel ?? new PluginDataModel();
            }
        }

        /// <summary>
        /// Имя источника данных.
        /// </summary>
        private string DataSourceName { get; set; }

        #endregion

        /// <summary>
        /// Builds only the designer layout. Configurator and the bound model are assigned only by
        /// the other constructor, so a panel built this way has no data to show.
        /// </summary>
        public DataSourcePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: language, configurator and binding come first, then the rows, then
        /// the link text. For example, with active formats A and C, inactive format B and the flag
        /// true, the list becomes A, C, B, and AddOutputFormats shows the rows as A, B, C.
        /// </summary>
        public DataSourcePanel(AggregatorPluginsConfigurator pluginsConfigurator, PluginDataModel dataSourceModel):this()
        {
            // Applies the localized resource strings to this control's UI before any data is
            // bound.
            ApplicationLanguageHelper.SetUiLanguage(this, "Properties.Resources", null);
            Configurator = pluginsConfigurator;
            formDataSource.DataSource = dataSourceModel;

            // The active formats are copied into a mutable list so the inactive ones can be
            // appended to it.
            List<PluginDataModel> outputFormats =
                new List<PluginDataModel>(Configurator.GetActiveFormatsForDataSource(dataSourceModel.PluginKey));

            // A source with no stored visibility flag defaults to showing all formats. The
            // constructor and the link handler both apply this default before reading the
            // dictionary.
            if (!Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary.ContainsKey(dataSourceModel.PluginKey))
            {
                Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary[dataSourceModel.PluginKey] = true;
            }

            // Если включено отображение всех форматов,
            // то добавляем к списку активных форматов еще и неактивные
            if (Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary[dataSourceModel.PluginKey])
            {
                outputFormats.AddRange(Configurator.GetInactiveOutputFormats(dataSourceModel.PluginKey, true));
            }
            // At this point the table holds only the header cells, so the merge step inside
            // AddOutputFormats finds no existing rows to replace.
            AddOutputFormats(outputFormats.ToArray());
            // DataSourceName must be set before SetInactiveOutputFormatsFilterText, because the
            // link text is formatted with it.
            DataSourceName = dataSourceModel.PluginName;

            // The settings button appears only for an installed source. It is shown later when a
            // format install also installs the source.
            btnSettings.Visible = dataSourceModel.IsInstalled;
            SetInactiveOutputFormatsFilterText(
                Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary[dataSourceModel.PluginKey]);
        }
        
        /// <summary>
        /// Отображение/скрытие панели разделения между формами
        /// </summary>
        public bool SeparatorVisible
        {
            get { return pnlSeparator.Visible; }
            set { pnlSeparator.Visible = value; }
        }

        /// <summary>
        /// Asks the configurator to recompute the model's ConfigurationUIString, which
        /// lblConfigString is bound to. With updateChilds true, each format row refreshes itself as
        /// well. If no model is bound, the recompute acts on the throwaway model from PluginModel.
        /// </summary>
        public void UpdatePluginInfo(bool updateChilds)
        {
            Configurator.UpdatePluginConfigurationUIString(PluginModel);

            if (updateChilds)
            {
                foreach (OutputFormatItem item in GetCurrentOutputFormatControls())
                {
                    item.UpdatePluginInfo();
                }
            }

            // Makes the bindings read the current item again, so lblTitle and lblConfigString show
            // the updated values.
            formDataSource.ResetCurrentItem();
        }

        /// <summary>
        /// Изменяет видимость неактивных форматов вывода.
        /// </summary>
        /// <param name="visible"></param>
        public void SetInactiveOutputFormatsVisibity(bool visible)
        {
            // The flag is stored first so the next link click toggles from this value.
            Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary[PluginModel.PluginKey] = visible;
            // Layout is suspended while rows are added or removed, so the table lays out once at
            // ResumeLayout.
            pnlOutputFormats.SuspendLayout();

            if (visible)
            {
                // Only the inactive formats are fetched here. AddOutputFormats merges them with
                // the rows already shown.
                AddOutputFormats(Configurator.GetInactiveOutputFormats(PluginModel.PluginKey, true));
            }
            else
            {
                // Hiding removes only the inactive rows. For example, rows A (active), B
                // (inactive) and C (active) become A and C.
                ClearOutputControls(true);
            }

            // The link text is switched to offer the opposite action from the state just applied.
            SetInactiveOutputFormatsFilterText(visible);
            pnlOutputFormats.ResumeLayout();
            // Forces a repaint of the table after the rows have changed.
            pnlOutputFormats.Invalidate();
        }

        #region Events handlers

        /// <summary>
        /// The cast with as gives null when no PluginDataModel is bound. Unlike PluginModel, there
        /// is no empty fallback here.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            // The dialog is given the primary screen's working area size. The bound item is
            // refreshed only when ConfigurePlugin reports true.
            if (Configurator.ConfigurePlugin(
                    (formDataSource.DataSource as PluginDataModel), Screen.PrimaryScreen.WorkingArea.Size))
            {
                formDataSource.ResetCurrentItem();
            }
        }
        #endregion

        /// <summary>
        /// Добавляет элементы управления для форматов вывода.
        /// </summary>
        /// <param name="outputFormats"></param>
        private void AddOutputFormats(PluginDataModel[] outputFormats)
        {
            // A null array leaves the existing rows untouched.
            if (outputFormats != null)
            {
                // Snapshot of the models behind the rows already shown, in their current order.
                List<PluginDataModel> items = new List<PluginDataModel>(GetCurrentDataModels());

                foreach (PluginDataModel outputFormat in outputFormats)
                {
                    // An incoming model replaces any existing control's model with the same
                    // PluginKey, so re-adding the inactive formats never shows a format twice.
                    items.RemoveAll(model => model.PluginKey == outputFormat.PluginKey);
                }

                items.AddRange(outputFormats);
                // String.Compare sorts by PluginName using the current culture. For example,
                // "XML", "CSV" and "PDF" are shown as CSV, PDF, XML.
                items.Sort((model, dataModel) => String.Compare(model.PluginName, dataModel.PluginName));

                // The whole table of format controls is rebuilt from the merged, name-sorted list,
                // so the rows stay in alphabetical order after every add. The header cells are not
                // OutputFormatItem and stay in place.
                ClearOutputControls(false);

                foreach (PluginDataModel model in items)
                {
                    // CreateOutputFormatItem returns null for a null model, so null entries in the
                    // array produce no row.
                    OutputFormatItem control = CreateOutputFormatItem(model);
                    
                    if (control != null)
                    {
                        pnlOutputFormats.Controls.Add(control);
                        // Each format row spans all three columns of the table, under the shared
                        // header cells.
                        pnlOutputFormats.SetColumnSpan(control, 3);
                        // The handler is subscribed on each newly created control. Removed
                        // controls are not unsubscribed here.
                        control.OutputFormatStatusChanged += OnOutputFormatStatusChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Only activation, deactivation and installation are handled here. Any other status type
        /// is ignored.
        /// </summary>
        private void OnOutputFormatStatusChanged(object sender, PluginStatusChangedEventArgs eventArgs)
        {
            switch (eventArgs.StatusChangedType)
            {
                case PluginStatusChangedTypes.Activated:
                case PluginStatusChangedTypes.Deactivated:
                    // An activation change in a format can change the source's own status, so the
                    // source model is refreshed and every child row is updated.
                    Configurator.UpdatePluginModelStatus((PluginDataModel) formDataSource.DataSource);
                    // Refreshes the source's configuration string and every row after the source
                    // model's status is updated.
                    UpdatePluginInfo(true);
                    break;
                case PluginStatusChangedTypes.Installed:
                    // Если формат успешно установлен - показываем кнопку конфигурирования.
                    if ((PluginModel != null) && !PluginModel.IsInstalled)
                    {
                        // The source itself is installed the first time one of its formats is
                        // installed.
                        if (!Configurator.InstallPlugin(PluginModel))
                        {
                            // A failed source install aborts with an exception, so the settings
                            // button stays hidden and OnPluginInstalled is not raised.
                            throw new PluginUpdateException(String.Format(Properties.Resources.PluginInstallFailedMessage, PluginModel.PluginName), ErrorCode.PluginInstallFailed);
                        }
                   
                        btnSettings.Visible = true;
                    }

                    // Raised for every format install, whether or not the source needed
                    // installing.
                    OnOnPluginInstalled();
                    break;
            }
        }

        /// <summary>
        /// Возвращает список созданных элементов управления для форматов вывода.
        /// </summary>
        /// <returns></returns>
        private List<OutputFormatItem> GetCurrentOutputFormatControls()
        {
            // Builds a separate list rather than returning the Controls collection.
            // ClearOutputControls needs this, because it removes controls from pnlOutputFormats
            // while looping over the result.
            List<OutputFormatItem> result = new List<OutputFormatItem>();

            foreach (Control control in pnlOutputFormats.Controls)
            {
                OutputFormatItem formatControl = control as OutputFormatItem;

                if (formatControl != null)
                {
                    result.Add(formatControl);
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает список созданных экземпляров моделей.
        /// </summary>
        /// <returns></returns>
        private List<PluginDataModel> GetCurrentDataModels()
        {
            // Collects the models behind the rows in control order. Header panels are skipped
            // because they are not OutputFormatItem.
            List<PluginDataModel> result = new List<PluginDataModel>();

            foreach (Control control in pnlOutputFormats.Controls)
            {
                OutputFormatItem formatControl = control as OutputFormatItem;

                if (formatControl != null)
                {
                    result.Add(formatControl.DataModel);
                }
            }

            return result;
        }

        /// <summary>
        /// Очищает элементы управления для форматов вывода.
        /// </summary>
        private void ClearOutputControls(bool inactiveOnly)
        {
            // This loop walks the copied list, so removing controls during iteration does not
            // change the sequence being enumerated.
            foreach (OutputFormatItem control in GetCurrentOutputFormatControls())
            {
                // With inactiveOnly false every format control is removed. With true only the
                // controls whose IsActive is false are removed, so the active formats stay
                // visible.
                if ((inactiveOnly && !control.IsActive) || !inactiveOnly)
                {
                    pnlOutputFormats.Controls.Remove(control);
                    // The removed row is disposed, so it cannot be added back. AddOutputFormats
                    // always creates new rows instead.
                    control.Dispose();
                }

            }
        }

        /// <summary>
        /// Создание элемента управления для формата вывода.
        /// </summary>
        /// <param name="outputFormat"></param>
        /// <returns></returns>
        private OutputFormatItem CreateOutputFormatItem(PluginDataModel outputFormat)
        {
            // A null model yields null, and callers skip that row.
            if (outputFormat == null)
            {
                return null;
            }

            return new OutputFormatItem(Configurator, outputFormat)
                       {
                           Dock = DockStyle.Fill
                       };
        }

        /// <summary>
        /// Flips the stored flag for this source. If no flag is stored yet, it defaults to true
        /// first, so the first click hides the inactive formats.
        /// </summary>
        private void llblFilterOutputFormats_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary.ContainsKey(PluginModel.PluginKey))
            {
                Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary[PluginModel.PluginKey] = true;
            }

            SetInactiveOutputFormatsVisibity(
                !Common.Aggregator.Current.Configuration.FormatsVisibilityDictionary[PluginModel.PluginKey]);
        }

        private void SetInactiveOutputFormatsFilterText(bool visible)
        {
            // With visible true the text comes from the lblFilterUsedOutputFormats resource, and
            // with false from lblFilterAllOutputFormats. DataSourceName is passed as the format
            // argument in both cases.
            lblFilterOutputFormats.Text = string.Format(visible ? Properties.Resources.lblFilterUsedOutputFormats : Properties.Resources.lblFilterAllOutputFormats, DataSourceName);
            // Refresh repaints the link at once, before the surrounding layout resumes.
            lblFilterOutputFormats.Refresh();
        }

        /// <summary>
        /// Raised after each successful format install handled by OnOutputFormatStatusChanged.
        /// </summary>
        public event EventHandler OnPluginInstalled;

        private void OnOnPluginInstalled()
        {
            // The delegate is copied to a local first, so a handler removed after the null check
            // cannot cause a call on null.
            var handler = OnPluginInstalled;
            if (handler != null)
            {
                // The sender is this panel, with empty event arguments.
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base class release the
        /// child controls.
        /// </summary>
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
        /// Designer layout. lblTitle.Text is bound to PluginName and lblConfigString.Text to
        /// ConfigurationUIString on formDataSource. pnlOutputFormats starts with only its header
        /// row, in three columns: a fixed 40 pixels, then about 37.6% and 62.4% of the remaining
        /// width.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContent = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSettings = new System.Windows.Forms.Button();
            this.lblAccessParam = new System.Windows.Forms.Label();
            this.lblConfigString = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlOutputFormats = new System.Windows.Forms.TableLayoutPanel();
            this.pnlSettingsHeader = new System.Windows.Forms.Panel();
            this.lblSettingsHeader = new System.Windows.Forms.Label();
            this.pnlCheckBoxHeader = new System.Windows.Forms.Panel();
            this.pnlFormatHeader = new System.Windows.Forms.Panel();
            this.lblOutputFormatsHeader = new System.Windows.Forms.Label();
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.lblFilterOutputFormats = new System.Windows.Forms.LinkLabel();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.formDataSource)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlOutputFormats.SuspendLayout();
            this.pnlSettingsHeader.SuspendLayout();
            this.pnlFormatHeader.SuspendLayout();
            this.pnlFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.AutoSize = true;
            this.pnlContent.Controls.Add(this.panel2);
            this.pnlContent.Controls.Add(this.pnlOutputFormats);
            this.pnlContent.Controls.Add(this.pnlFilter);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 3);
            this.pnlContent.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new System.Windows.Forms.Padding(5, 10, 15, 10);
            this.pnlContent.Size = new System.Drawing.Size(659, 150);
            this.pnlContent.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tableLayoutPanel1);
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(5, 10);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(639, 55);
            this.panel2.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.btnSettings, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblAccessParam, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblConfigString, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(-5, 25);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(307, 30);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(257, 3);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(28, 24);
            this.btnSettings.TabIndex = 4;
            this.btnSettings.Text = "...";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // lblAccessParam
            // 
            this.lblAccessParam.AutoSize = true;
            this.lblAccessParam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAccessParam.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblAccessParam.Location = new System.Drawing.Point(1, 1);
            this.lblAccessParam.Margin = new System.Windows.Forms.Padding(1);
            this.lblAccessParam.Name = "lblAccessParam";
            this.lblAccessParam.Size = new System.Drawing.Size(149, 28);
            this.lblAccessParam.TabIndex = 5;
            this.lblAccessParam.Text = "Параметры доступа: ";
            this.lblAccessParam.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblConfigString
            // 
            this.lblConfigString.AutoSize = true;
            this.lblConfigString.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.formDataSource, "ConfigurationUIString", true));
            this.lblConfigString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblConfigString.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblConfigString.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblConfigString.Location = new System.Drawing.Point(152, 1);
            this.lblConfigString.Margin = new System.Windows.Forms.Padding(1);
            this.lblConfigString.Name = "lblConfigString";
            this.lblConfigString.Size = new System.Drawing.Size(101, 28);
            this.lblConfigString.TabIndex = 3;
            this.lblConfigString.Text = "Пользователь";
            this.lblConfigString.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.formDataSource, "PluginName", true));
            this.lblTitle.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Location = new System.Drawing.Point(-5, 5);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblTitle.Size = new System.Drawing.Size(619, 19);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Название источника данных";
            // 
            // pnlOutputFormats
            // 
            this.pnlOutputFormats.AutoSize = true;
            this.pnlOutputFormats.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.pnlOutputFormats.ColumnCount = 3;
            this.pnlOutputFormats.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.pnlOutputFormats.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37.62886F));
            this.pnlOutputFormats.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 62.37114F));
            this.pnlOutputFormats.Controls.Add(this.pnlSettingsHeader, 2, 0);
            this.pnlOutputFormats.Controls.Add(this.pnlCheckBoxHeader, 0, 0);
            this.pnlOutputFormats.Controls.Add(this.pnlFormatHeader, 1, 0);
            this.pnlOutputFormats.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlOutputFormats.Location = new System.Drawing.Point(5, 80);
            this.pnlOutputFormats.Margin = new System.Windows.Forms.Padding(10, 5, 10, 10);
            this.pnlOutputFormats.Name = "pnlOutputFormats";
            this.pnlOutputFormats.RowCount = 1;
            this.pnlOutputFormats.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.pnlOutputFormats.Size = new System.Drawing.Size(639, 23);
            this.pnlOutputFormats.TabIndex = 2;
            // 
            // pnlSettingsHeader
            // 
            this.pnlSettingsHeader.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pnlSettingsHeader.Controls.Add(this.lblSettingsHeader);
            this.pnlSettingsHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSettingsHeader.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.pnlSettingsHeader.Location = new System.Drawing.Point(267, 4);
            this.pnlSettingsHeader.Margin = new System.Windows.Forms.Padding(1, 3, 1, 1);
            this.pnlSettingsHeader.Name = "pnlSettingsHeader";
            this.pnlSettingsHeader.Padding = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.pnlSettingsHeader.Size = new System.Drawing.Size(370, 17);
            this.pnlSettingsHeader.TabIndex = 2;
            this.pnlSettingsHeader.Text = "Настройки";
            // 
            // lblSettingsHeader
            // 
            this.lblSettingsHeader.AutoSize = true;
            this.lblSettingsHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSettingsHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.lblSettingsHeader.ForeColor = System.Drawing.Color.Black;
            this.lblSettingsHeader.Location = new System.Drawing.Point(5, 0);
            this.lblSettingsHeader.Name = "lblSettingsHeader";
            this.lblSettingsHeader.Size = new System.Drawing.Size(68, 15);
            this.lblSettingsHeader.TabIndex = 3;
            this.lblSettingsHeader.Text = "Настройки";
            // 
            // pnlCheckBoxHeader
            // 
            this.pnlCheckBoxHeader.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pnlCheckBoxHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCheckBoxHeader.Location = new System.Drawing.Point(2, 2);
            this.pnlCheckBoxHeader.Margin = new System.Windows.Forms.Padding(1);
            this.pnlCheckBoxHeader.Name = "pnlCheckBoxHeader";
            this.pnlCheckBoxHeader.Size = new System.Drawing.Size(38, 19);
            this.pnlCheckBoxHeader.TabIndex = 1;
            // 
            // pnlFormatHeader
            // 
            this.pnlFormatHeader.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pnlFormatHeader.Controls.Add(this.lblOutputFormatsHeader);
            this.pnlFormatHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFormatHeader.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.pnlFormatHeader.Location = new System.Drawing.Point(43, 4);
            this.pnlFormatHeader.Margin = new System.Windows.Forms.Padding(1, 3, 1, 1);
            this.pnlFormatHeader.Name = "pnlFormatHeader";
            this.pnlFormatHeader.Padding = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.pnlFormatHeader.Size = new System.Drawing.Size(221, 17);
            this.pnlFormatHeader.TabIndex = 0;
            this.pnlFormatHeader.Text = "Формат";
            // 
            // lblOutputFormatsHeader
            // 
            this.lblOutputFormatsHeader.AutoSize = true;
            this.lblOutputFormatsHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblOutputFormatsHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.lblOutputFormatsHeader.ForeColor = System.Drawing.Color.Black;
            this.lblOutputFormatsHeader.Location = new System.Drawing.Point(5, 0);
            this.lblOutputFormatsHeader.Name = "lblOutputFormatsHeader";
            this.lblOutputFormatsHeader.Size = new System.Drawing.Size(101, 15);
            this.lblOutputFormatsHeader.TabIndex = 3;
            this.lblOutputFormatsHeader.Text = "Формат вывода";
            // 
            // pnlFilter
            // 
            this.pnlFilter.Controls.Add(this.lblFilterOutputFormats);
            this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFilter.Location = new System.Drawing.Point(5, 103);
            this.pnlFilter.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.pnlFilter.Size = new System.Drawing.Size(639, 37);
            this.pnlFilter.TabIndex = 3;
            // 
            // lblFilterOutputFormats
            // 
            this.lblFilterOutputFormats.ActiveLinkColor = System.Drawing.Color.DimGray;
            this.lblFilterOutputFormats.AutoSize = true;
            this.lblFilterOutputFormats.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblFilterOutputFormats.LinkColor = System.Drawing.Color.DimGray;
            this.lblFilterOutputFormats.Location = new System.Drawing.Point(0, 10);
            this.lblFilterOutputFormats.Name = "lblFilterOutputFormats";
            this.lblFilterOutputFormats.Size = new System.Drawing.Size(171, 13);
            this.lblFilterOutputFormats.TabIndex = 2;
            this.lblFilterOutputFormats.TabStop = true;
            this.lblFilterOutputFormats.Text = "Показать все форматы вывода ";
            this.lblFilterOutputFormats.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblFilterOutputFormats_LinkClicked);
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSeparator.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSeparator.Location = new System.Drawing.Point(0, 3);
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(659, 1);
            this.pnlSeparator.TabIndex = 7;
            // 
            // DataSourcePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.pnlContent);
            this.Name = "DataSourcePanel";
            this.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.Size = new System.Drawing.Size(659, 153);
            ((System.ComponentModel.ISupportInitialize)(this.formDataSource)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlOutputFormats.ResumeLayout(false);
            this.pnlSettingsHeader.ResumeLayout(false);
            this.pnlSettingsHeader.PerformLayout();
            this.pnlFormatHeader.ResumeLayout(false);
            this.pnlFormatHeader.PerformLayout();
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
