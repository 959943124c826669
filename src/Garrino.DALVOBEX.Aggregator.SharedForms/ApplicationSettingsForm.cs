/*
 * Implements a settings window whose network fields are bound to the live configuration object and
 * whose first tab lists one panel per plugin data source. The public constructor adds panels for
 * active sources, then selects the filter entry that removes inactive ones. Switching the filter
 * adds or removes panels, and each refresh finds the current panels by walking
 * pnlDataSources.Controls. Update checks and plugin list refreshes run as asynchronous delegate
 * calls, with paired visibility toggles sent back to the UI thread. The form subscribes to an
 * application-wide configuration event in its constructor and unsubscribes in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.SharedForms.Properties;
using Garrino.DALVOBEX.Aggregator.SharedForms.UserControls;
using Garrino.DALVOBEX.Aggregator.Utilites.UI;

namespace Garrino.DALVOBEX.Aggregator.SharedForms
{
	/// <summary>
	/// Settings window; the page tabs edit the shared configuration directly through data binding,
	/// so changes take effect in that object as they are made.
	/// </summary>
	public class ApplicationSettingsForm : Form
	{
		/// <summary>
		/// Besides freeing designer components, removes the handler added by the public
		/// constructor, so the shared aggregator stops calling into the panels of a disposed form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
			{
				Common.Aggregator.Current.BriraraWebServiceConfigurationChanged -= OnBriraraWebServiceConfigurationChanged;
			}
			base.Dispose(disposing);
		}

		
		/// <summary>
		/// Builds the layout and the bindings; every SMTP and proxy field binds through
		/// AggregatorConfigBindingSource, so they read and write whatever object that source holds
		/// when the form runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationSettingsForm));
			this.settingsTabControl = new System.Windows.Forms.TabControl();
			this.tabOutputFormats = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pnlDataSources = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.cmbxFilterDataSource = new System.Windows.Forms.ComboBox();
			this.tabLogging = new System.Windows.Forms.TabPage();
			this.appSettingsPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tabNetwork = new System.Windows.Forms.TabPage();
			this.groupBoxSmtpSettings = new System.Windows.Forms.GroupBox();
			this.smtpPortMaskedTextBox = new System.Windows.Forms.MaskedTextBox();
			this.AggregatorConfigBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.smtpPasswordTextBox = new System.Windows.Forms.TextBox();
			this.smtpEnableTlsCheckBox = new System.Windows.Forms.CheckBox();
			this.lblSmtpPort = new System.Windows.Forms.Label();
			this.lblSmtpFrom = new System.Windows.Forms.Label();
			this.lblSmtpPass = new System.Windows.Forms.Label();
			this.lblSmtpLogin = new System.Windows.Forms.Label();
			this.lblSmtpServer = new System.Windows.Forms.Label();
			this.smtpFromTextBox = new System.Windows.Forms.TextBox();
			this.smtpLoginTextBox = new System.Windows.Forms.TextBox();
			this.smtpHostTextBox = new System.Windows.Forms.TextBox();
			this.lblUseProxy = new System.Windows.Forms.Label();
			this.proxySettingsGroupBox = new System.Windows.Forms.GroupBox();
			this.proxySettingsPanel = new System.Windows.Forms.Panel();
			this.proxyPortTextBox = new System.Windows.Forms.MaskedTextBox();
			this.proxyAdressTextBox = new System.Windows.Forms.TextBox();
			this.lblProxyPass = new System.Windows.Forms.Label();
			this.proxyPasswordTextBox = new System.Windows.Forms.TextBox();
			this.lblProxyLogin = new System.Windows.Forms.Label();
			this.proxyLoginTextBox = new System.Windows.Forms.TextBox();
			this.lblProxyPort = new System.Windows.Forms.Label();
			this.lblProxyHost = new System.Windows.Forms.Label();
			this.useDefaultProxySettingsCheckBox = new System.Windows.Forms.CheckBox();
			this.proxyTypeComboBox = new System.Windows.Forms.ComboBox();
			this.tabAbout = new System.Windows.Forms.TabPage();
			this.lblPhone = new System.Windows.Forms.Label();
			this.lblAppVersion = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lnkCheckUpdate = new System.Windows.Forms.LinkLabel();
			this.chbUseAutoUpdate = new System.Windows.Forms.CheckBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.lblSupport = new System.Windows.Forms.Label();
			this.lblApplicationTitle = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblSettingsInfo = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pluginsProcessIcon = new Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls.ProcessIcon();
			this.btnRefresh = new Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls.RefreshButton();
			this.processIcon = new Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls.ProcessIcon();
			this.settingsTabControl.SuspendLayout();
			this.tabOutputFormats.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabLogging.SuspendLayout();
			this.tabNetwork.SuspendLayout();
			this.groupBoxSmtpSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.AggregatorConfigBindingSource)).BeginInit();
			this.proxySettingsGroupBox.SuspendLayout();
			this.proxySettingsPanel.SuspendLayout();
			this.tabAbout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pluginsProcessIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.processIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// settingsTabControl
			// 
			this.settingsTabControl.Controls.Add(this.tabOutputFormats);
			this.settingsTabControl.Controls.Add(this.tabLogging);
			this.settingsTabControl.Controls.Add(this.tabNetwork);
			this.settingsTabControl.Controls.Add(this.tabAbout);
			this.settingsTabControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.settingsTabControl.Location = new System.Drawing.Point(5, 0);
			this.settingsTabControl.Name = "settingsTabControl";
			this.settingsTabControl.SelectedIndex = 0;
			this.settingsTabControl.Size = new System.Drawing.Size(688, 436);
			this.settingsTabControl.TabIndex = 1;
			// 
			// tabOutputFormats
			// 
			this.tabOutputFormats.AutoScroll = true;
			this.tabOutputFormats.Controls.Add(this.panel1);
			this.tabOutputFormats.Location = new System.Drawing.Point(4, 23);
			this.tabOutputFormats.Name = "tabOutputFormats";
			this.tabOutputFormats.Padding = new System.Windows.Forms.Padding(3);
			this.tabOutputFormats.Size = new System.Drawing.Size(680, 409);
			this.tabOutputFormats.TabIndex = 0;
			this.tabOutputFormats.Text = "Форматы вывода";
			this.tabOutputFormats.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.pnlDataSources);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(674, 403);
			this.panel1.TabIndex = 4;
			// 
			// pnlDataSources
			// 
			this.pnlDataSources.AutoScroll = true;
			this.pnlDataSources.AutoSize = true;
			this.pnlDataSources.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlDataSources.Location = new System.Drawing.Point(0, 33);
			this.pnlDataSources.Margin = new System.Windows.Forms.Padding(0);
			this.pnlDataSources.Name = "pnlDataSources";
			this.pnlDataSources.Size = new System.Drawing.Size(674, 370);
			this.pnlDataSources.TabIndex = 7;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.pluginsProcessIcon);
			this.panel2.Controls.Add(this.btnRefresh);
			this.panel2.Controls.Add(this.cmbxFilterDataSource);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(674, 33);
			this.panel2.TabIndex = 6;
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 32);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(674, 1);
			this.panel3.TabIndex = 7;
			// 
			// cmbxFilterDataSource
			// 
			this.cmbxFilterDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbxFilterDataSource.FormattingEnabled = true;
			this.cmbxFilterDataSource.Location = new System.Drawing.Point(468, 5);
			this.cmbxFilterDataSource.Name = "cmbxFilterDataSource";
			this.cmbxFilterDataSource.Size = new System.Drawing.Size(177, 22);
			this.cmbxFilterDataSource.TabIndex = 5;
			this.cmbxFilterDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbxFilterDataSource_SelectedIndexChanged);
			// 
			// tabLogging
			// 
			this.tabLogging.Controls.Add(this.appSettingsPanel);
			this.tabLogging.Location = new System.Drawing.Point(4, 23);
			this.tabLogging.Name = "tabLogging";
			this.tabLogging.Padding = new System.Windows.Forms.Padding(3, 15, 3, 3);
			this.tabLogging.Size = new System.Drawing.Size(680, 409);
			this.tabLogging.TabIndex = 1;
			this.tabLogging.Text = "Логирование";
			this.tabLogging.UseVisualStyleBackColor = true;
			// 
			// appSettingsPanel
			// 
			this.appSettingsPanel.ColumnCount = 1;
			this.appSettingsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.appSettingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.appSettingsPanel.Location = new System.Drawing.Point(3, 15);
			this.appSettingsPanel.Name = "appSettingsPanel";
			this.appSettingsPanel.RowCount = 3;
			this.appSettingsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.appSettingsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 202F));
			this.appSettingsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.appSettingsPanel.Size = new System.Drawing.Size(674, 392);
			this.appSettingsPanel.TabIndex = 0;
			// 
			// tabNetwork
			// 
			this.tabNetwork.Controls.Add(this.groupBoxSmtpSettings);
			this.tabNetwork.Controls.Add(this.lblUseProxy);
			this.tabNetwork.Controls.Add(this.proxySettingsGroupBox);
			this.tabNetwork.Controls.Add(this.proxyTypeComboBox);
			this.tabNetwork.Location = new System.Drawing.Point(4, 23);
			this.tabNetwork.Name = "tabNetwork";
			this.tabNetwork.Size = new System.Drawing.Size(680, 409);
			this.tabNetwork.TabIndex = 2;
			this.tabNetwork.Text = "Сеть";
			this.tabNetwork.UseVisualStyleBackColor = true;
			// 
			// groupBoxSmtpSettings
			// 
			this.groupBoxSmtpSettings.Controls.Add(this.smtpPortMaskedTextBox);
			this.groupBoxSmtpSettings.Controls.Add(this.smtpPasswordTextBox);
			this.groupBoxSmtpSettings.Controls.Add(this.smtpEnableTlsCheckBox);
			this.groupBoxSmtpSettings.Controls.Add(this.lblSmtpPort);
			this.groupBoxSmtpSettings.Controls.Add(this.lblSmtpFrom);
			this.groupBoxSmtpSettings.Controls.Add(this.lblSmtpPass);
			this.groupBoxSmtpSettings.Controls.Add(this.lblSmtpLogin);
			this.groupBoxSmtpSettings.Controls.Add(this.lblSmtpServer);
			this.groupBoxSmtpSettings.Controls.Add(this.smtpFromTextBox);
			this.groupBoxSmtpSettings.Controls.Add(this.smtpLoginTextBox);
			this.groupBoxSmtpSettings.Controls.Add(this.smtpHostTextBox);
			this.groupBoxSmtpSettings.Location = new System.Drawing.Point(358, 20);
			this.groupBoxSmtpSettings.Name = "groupBoxSmtpSettings";
			this.groupBoxSmtpSettings.Size = new System.Drawing.Size(310, 235);
			this.groupBoxSmtpSettings.TabIndex = 7;
			this.groupBoxSmtpSettings.TabStop = false;
			this.groupBoxSmtpSettings.Text = "Настройки SMTP-сервера";
			// 
			// smtpPortMaskedTextBox
			// 
			this.smtpPortMaskedTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "SmtpPort", true));
			this.smtpPortMaskedTextBox.Location = new System.Drawing.Point(149, 62);
			this.smtpPortMaskedTextBox.Mask = "00000";
			this.smtpPortMaskedTextBox.Name = "smtpPortMaskedTextBox";
			this.smtpPortMaskedTextBox.Size = new System.Drawing.Size(138, 20);
			this.smtpPortMaskedTextBox.TabIndex = 1;
			this.smtpPortMaskedTextBox.ValidatingType = typeof(int);
			// 
			// AggregatorConfigBindingSource
			// 
			this.AggregatorConfigBindingSource.DataSource = typeof(Garrino.DALVOBEX.Aggregator.Common.Configuration.AggregatorConfiguration);
			// 
			// smtpPasswordTextBox
			// 
			this.smtpPasswordTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "SmtpPassword", true));
			this.smtpPasswordTextBox.Location = new System.Drawing.Point(149, 127);
			this.smtpPasswordTextBox.Name = "smtpPasswordTextBox";
			this.smtpPasswordTextBox.Size = new System.Drawing.Size(138, 20);
			this.smtpPasswordTextBox.TabIndex = 3;
			this.smtpPasswordTextBox.UseSystemPasswordChar = true;
			// 
			// smtpEnableTlsCheckBox
			// 
			this.smtpEnableTlsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.AggregatorConfigBindingSource, "SmtpEnableTls", true));
			this.smtpEnableTlsCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.smtpEnableTlsCheckBox.Location = new System.Drawing.Point(149, 198);
			this.smtpEnableTlsCheckBox.Name = "smtpEnableTlsCheckBox";
			this.smtpEnableTlsCheckBox.Size = new System.Drawing.Size(138, 17);
			this.smtpEnableTlsCheckBox.TabIndex = 5;
			this.smtpEnableTlsCheckBox.Text = "Использовать TLS";
			this.smtpEnableTlsCheckBox.UseVisualStyleBackColor = true;
			// 
			// lblSmtpPort
			// 
			this.lblSmtpPort.AutoSize = true;
			this.lblSmtpPort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSmtpPort.Location = new System.Drawing.Point(18, 65);
			this.lblSmtpPort.Name = "lblSmtpPort";
			this.lblSmtpPort.Size = new System.Drawing.Size(32, 14);
			this.lblSmtpPort.TabIndex = 10;
			this.lblSmtpPort.Text = "Порт";
			// 
			// lblSmtpFrom
			// 
			this.lblSmtpFrom.AutoSize = true;
			this.lblSmtpFrom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSmtpFrom.Location = new System.Drawing.Point(18, 164);
			this.lblSmtpFrom.Name = "lblSmtpFrom";
			this.lblSmtpFrom.Size = new System.Drawing.Size(92, 14);
			this.lblSmtpFrom.TabIndex = 9;
			this.lblSmtpFrom.Text = "Адрес «От кого»";
			// 
			// lblSmtpPass
			// 
			this.lblSmtpPass.AutoSize = true;
			this.lblSmtpPass.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSmtpPass.Location = new System.Drawing.Point(18, 130);
			this.lblSmtpPass.Name = "lblSmtpPass";
			this.lblSmtpPass.Size = new System.Drawing.Size(44, 14);
			this.lblSmtpPass.TabIndex = 8;
			this.lblSmtpPass.Text = "Пароль";
			// 
			// lblSmtpLogin
			// 
			this.lblSmtpLogin.AutoSize = true;
			this.lblSmtpLogin.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSmtpLogin.Location = new System.Drawing.Point(18, 99);
			this.lblSmtpLogin.Name = "lblSmtpLogin";
			this.lblSmtpLogin.Size = new System.Drawing.Size(105, 14);
			this.lblSmtpLogin.TabIndex = 7;
			this.lblSmtpLogin.Text = "Имя пользователя";
			// 
			// lblSmtpServer
			// 
			this.lblSmtpServer.AutoSize = true;
			this.lblSmtpServer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSmtpServer.Location = new System.Drawing.Point(18, 31);
			this.lblSmtpServer.Name = "lblSmtpServer";
			this.lblSmtpServer.Size = new System.Drawing.Size(75, 14);
			this.lblSmtpServer.TabIndex = 6;
			this.lblSmtpServer.Text = "SMTP-сервер";
			// 
			// smtpFromTextBox
			// 
			this.smtpFromTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "SmtpFrom", true));
			this.smtpFromTextBox.Location = new System.Drawing.Point(149, 161);
			this.smtpFromTextBox.Name = "smtpFromTextBox";
			this.smtpFromTextBox.Size = new System.Drawing.Size(138, 20);
			this.smtpFromTextBox.TabIndex = 4;
			// 
			// smtpLoginTextBox
			// 
			this.smtpLoginTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "SmtpLogin", true));
			this.smtpLoginTextBox.Location = new System.Drawing.Point(149, 93);
			this.smtpLoginTextBox.Name = "smtpLoginTextBox";
			this.smtpLoginTextBox.Size = new System.Drawing.Size(138, 20);
			this.smtpLoginTextBox.TabIndex = 2;
			// 
			// smtpHostTextBox
			// 
			this.smtpHostTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "SmtpHost", true));
			this.smtpHostTextBox.Location = new System.Drawing.Point(149, 25);
			this.smtpHostTextBox.Name = "smtpHostTextBox";
			this.smtpHostTextBox.Size = new System.Drawing.Size(138, 20);
			this.smtpHostTextBox.TabIndex = 0;
			// 
			// lblUseProxy
			// 
			this.lblUseProxy.AutoSize = true;
			this.lblUseProxy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblUseProxy.Location = new System.Drawing.Point(24, 28);
			this.lblUseProxy.Name = "lblUseProxy";
			this.lblUseProxy.Size = new System.Drawing.Size(84, 14);
			this.lblUseProxy.TabIndex = 6;
			this.lblUseProxy.Text = "Прокси-сервер";
			// 
			// proxySettingsGroupBox
			// 
			this.proxySettingsGroupBox.Controls.Add(this.proxySettingsPanel);
			this.proxySettingsGroupBox.Controls.Add(this.useDefaultProxySettingsCheckBox);
			this.proxySettingsGroupBox.Location = new System.Drawing.Point(17, 67);
			this.proxySettingsGroupBox.Name = "proxySettingsGroupBox";
			this.proxySettingsGroupBox.Size = new System.Drawing.Size(316, 188);
			this.proxySettingsGroupBox.TabIndex = 4;
			this.proxySettingsGroupBox.TabStop = false;
			this.proxySettingsGroupBox.Text = "Настройки прокси-сервера";
			// 
			// proxySettingsPanel
			// 
			this.proxySettingsPanel.Controls.Add(this.proxyPortTextBox);
			this.proxySettingsPanel.Controls.Add(this.proxyAdressTextBox);
			this.proxySettingsPanel.Controls.Add(this.lblProxyPass);
			this.proxySettingsPanel.Controls.Add(this.proxyPasswordTextBox);
			this.proxySettingsPanel.Controls.Add(this.lblProxyLogin);
			this.proxySettingsPanel.Controls.Add(this.proxyLoginTextBox);
			this.proxySettingsPanel.Controls.Add(this.lblProxyPort);
			this.proxySettingsPanel.Controls.Add(this.lblProxyHost);
			this.proxySettingsPanel.Location = new System.Drawing.Point(13, 20);
			this.proxySettingsPanel.Name = "proxySettingsPanel";
			this.proxySettingsPanel.Size = new System.Drawing.Size(290, 127);
			this.proxySettingsPanel.TabIndex = 14;
			// 
			// proxyPortTextBox
			// 
			this.proxyPortTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "ProxyPort", true));
			this.proxyPortTextBox.Location = new System.Drawing.Point(110, 41);
			this.proxyPortTextBox.Mask = "00000";
			this.proxyPortTextBox.Name = "proxyPortTextBox";
			this.proxyPortTextBox.Size = new System.Drawing.Size(161, 20);
			this.proxyPortTextBox.TabIndex = 8;
			this.proxyPortTextBox.ValidatingType = typeof(int);
			// 
			// proxyAdressTextBox
			// 
			this.proxyAdressTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "ProxyAddress", true));
			this.proxyAdressTextBox.Location = new System.Drawing.Point(110, 13);
			this.proxyAdressTextBox.Name = "proxyAdressTextBox";
			this.proxyAdressTextBox.Size = new System.Drawing.Size(161, 20);
			this.proxyAdressTextBox.TabIndex = 7;
			// 
			// lblProxyPass
			// 
			this.lblProxyPass.AutoSize = true;
			this.lblProxyPass.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProxyPass.Location = new System.Drawing.Point(16, 100);
			this.lblProxyPass.Name = "lblProxyPass";
			this.lblProxyPass.Size = new System.Drawing.Size(44, 14);
			this.lblProxyPass.TabIndex = 10;
			this.lblProxyPass.Text = "Пароль";
			// 
			// proxyPasswordTextBox
			// 
			this.proxyPasswordTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "ProxyPassword", true));
			this.proxyPasswordTextBox.Location = new System.Drawing.Point(110, 97);
			this.proxyPasswordTextBox.Name = "proxyPasswordTextBox";
			this.proxyPasswordTextBox.Size = new System.Drawing.Size(161, 20);
			this.proxyPasswordTextBox.TabIndex = 10;
			this.proxyPasswordTextBox.UseSystemPasswordChar = true;
			// 
			// lblProxyLogin
			// 
			this.lblProxyLogin.AutoSize = true;
			this.lblProxyLogin.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProxyLogin.Location = new System.Drawing.Point(16, 71);
			this.lblProxyLogin.Name = "lblProxyLogin";
			this.lblProxyLogin.Size = new System.Drawing.Size(80, 14);
			this.lblProxyLogin.TabIndex = 9;
			this.lblProxyLogin.Text = "Пользователь";
			// 
			// proxyLoginTextBox
			// 
			this.proxyLoginTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.AggregatorConfigBindingSource, "ProxyLogin", true));
			this.proxyLoginTextBox.Location = new System.Drawing.Point(110, 69);
			this.proxyLoginTextBox.Name = "proxyLoginTextBox";
			this.proxyLoginTextBox.Size = new System.Drawing.Size(161, 20);
			this.proxyLoginTextBox.TabIndex = 9;
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.AutoSize = true;
			this.lblProxyPort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProxyPort.Location = new System.Drawing.Point(16, 42);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new System.Drawing.Size(32, 14);
			this.lblProxyPort.TabIndex = 8;
			this.lblProxyPort.Text = "Порт";
			// 
			// lblProxyHost
			// 
			this.lblProxyHost.AutoSize = true;
			this.lblProxyHost.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProxyHost.Location = new System.Drawing.Point(16, 16);
			this.lblProxyHost.Name = "lblProxyHost";
			this.lblProxyHost.Size = new System.Drawing.Size(39, 14);
			this.lblProxyHost.TabIndex = 7;
			this.lblProxyHost.Text = "Адрес";
			// 
			// useDefaultProxySettingsCheckBox
			// 
			this.useDefaultProxySettingsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.AggregatorConfigBindingSource, "IsUseDefaultProxySettings", true));
			this.useDefaultProxySettingsCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.useDefaultProxySettingsCheckBox.Location = new System.Drawing.Point(123, 151);
			this.useDefaultProxySettingsCheckBox.Name = "useDefaultProxySettingsCheckBox";
			this.useDefaultProxySettingsCheckBox.Size = new System.Drawing.Size(161, 17);
			this.useDefaultProxySettingsCheckBox.TabIndex = 11;
			this.useDefaultProxySettingsCheckBox.Text = "Настройки по умолчанию";
			this.useDefaultProxySettingsCheckBox.UseVisualStyleBackColor = true;
			this.useDefaultProxySettingsCheckBox.CheckedChanged += new System.EventHandler(this.useDefaultProxySettingsCheckBox_CheckedChanged);
			// 
			// proxyTypeComboBox
			// 
			this.proxyTypeComboBox.DataBindings.Add(new System.Windows.Forms.Binding("SelectedIndex", this.AggregatorConfigBindingSource, "ProxyType", true));
			this.proxyTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.proxyTypeComboBox.FormattingEnabled = true;
			this.proxyTypeComboBox.ItemHeight = 14;
			this.proxyTypeComboBox.Items.AddRange(new object[] {
            "Не использовать",
            "HTTP"});
			this.proxyTypeComboBox.Location = new System.Drawing.Point(142, 26);
			this.proxyTypeComboBox.Name = "proxyTypeComboBox";
			this.proxyTypeComboBox.Size = new System.Drawing.Size(191, 22);
			this.proxyTypeComboBox.TabIndex = 5;
			this.proxyTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.proxyTypeComboBox_SelectedIndexChanged);
			// 
			// tabAbout
			// 
			this.tabAbout.Controls.Add(this.lblPhone);
			this.tabAbout.Controls.Add(this.lblAppVersion);
			this.tabAbout.Controls.Add(this.lblVersion);
			this.tabAbout.Controls.Add(this.lnkCheckUpdate);
			this.tabAbout.Controls.Add(this.chbUseAutoUpdate);
			this.tabAbout.Controls.Add(this.linkLabel1);
			this.tabAbout.Controls.Add(this.label14);
			this.tabAbout.Controls.Add(this.label13);
			this.tabAbout.Controls.Add(this.lblSupport);
			this.tabAbout.Controls.Add(this.lblApplicationTitle);
			this.tabAbout.Controls.Add(this.pictureBox1);
			this.tabAbout.Controls.Add(this.processIcon);
			this.tabAbout.Location = new System.Drawing.Point(4, 23);
			this.tabAbout.Name = "tabAbout";
			this.tabAbout.Size = new System.Drawing.Size(680, 409);
			this.tabAbout.TabIndex = 3;
			this.tabAbout.Text = "О программе";
			this.tabAbout.UseVisualStyleBackColor = true;
			// 
			// lblPhone
			// 
			this.lblPhone.AutoSize = true;
			this.lblPhone.Font = new System.Drawing.Font("Arial", 9F);
			this.lblPhone.Location = new System.Drawing.Point(34, 372);
			this.lblPhone.Name = "lblPhone";
			this.lblPhone.Size = new System.Drawing.Size(33, 15);
			this.lblPhone.TabIndex = 11;
			this.lblPhone.Text = "Тел.:";
			// 
			// lblAppVersion
			// 
			this.lblAppVersion.AutoSize = true;
			this.lblAppVersion.Font = new System.Drawing.Font("Arial", 9F);
			this.lblAppVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAppVersion.Location = new System.Drawing.Point(80, 88);
			this.lblAppVersion.Name = "lblAppVersion";
			this.lblAppVersion.Size = new System.Drawing.Size(34, 15);
			this.lblAppVersion.TabIndex = 10;
			this.lblAppVersion.Text = "1.0.0";
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.Font = new System.Drawing.Font("Arial", 9F);
			this.lblVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblVersion.Location = new System.Drawing.Point(31, 88);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(49, 15);
			this.lblVersion.TabIndex = 9;
			this.lblVersion.Text = "Версия";
			// 
			// lnkCheckUpdate
			// 
			this.lnkCheckUpdate.ActiveLinkColor = System.Drawing.Color.DimGray;
			this.lnkCheckUpdate.AutoSize = true;
			this.lnkCheckUpdate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lnkCheckUpdate.LinkColor = System.Drawing.Color.DimGray;
			this.lnkCheckUpdate.Location = new System.Drawing.Point(146, 88);
			this.lnkCheckUpdate.Name = "lnkCheckUpdate";
			this.lnkCheckUpdate.Size = new System.Drawing.Size(127, 14);
			this.lnkCheckUpdate.TabIndex = 7;
			this.lnkCheckUpdate.TabStop = true;
			this.lnkCheckUpdate.Text = "Проверить обновления";
			this.lnkCheckUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCheckUpdate_LinkClicked);
			// 
			// chbUseAutoUpdate
			// 
			this.chbUseAutoUpdate.AutoSize = true;
			this.chbUseAutoUpdate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.chbUseAutoUpdate.Location = new System.Drawing.Point(34, 125);
			this.chbUseAutoUpdate.Name = "chbUseAutoUpdate";
			this.chbUseAutoUpdate.Size = new System.Drawing.Size(322, 18);
			this.chbUseAutoUpdate.TabIndex = 6;
			this.chbUseAutoUpdate.Text = "Автоматически проверять и устанавливать обновления";
			this.chbUseAutoUpdate.UseVisualStyleBackColor = true;
			this.chbUseAutoUpdate.CheckedChanged += new System.EventHandler(this.chbUseAutoUpdate_CheckedChanged);
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Font = new System.Drawing.Font("Arial", 9F);
			this.linkLabel1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.linkLabel1.Location = new System.Drawing.Point(76, 389);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(96, 15);
			this.linkLabel1.TabIndex = 5;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "help@newsgateway.example";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Font = new System.Drawing.Font("Arial", 9F);
			this.label14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label14.Location = new System.Drawing.Point(34, 389);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(46, 15);
			this.label14.TabIndex = 4;
			this.label14.Text = "E-mail:";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Font = new System.Drawing.Font("Arial", 9F);
			this.label13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label13.Location = new System.Drawing.Point(64, 372);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(113, 15);
			this.label13.TabIndex = 3;
			this.label13.Text = "+7 (000) 000-00-00";
			// 
			// lblSupport
			// 
			this.lblSupport.AutoSize = true;
			this.lblSupport.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
			this.lblSupport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSupport.Location = new System.Drawing.Point(31, 342);
			this.lblSupport.Name = "lblSupport";
			this.lblSupport.Size = new System.Drawing.Size(189, 18);
			this.lblSupport.TabIndex = 2;
			this.lblSupport.Text = "Техническая поддержка";
			// 
			// lblApplicationTitle
			// 
			this.lblApplicationTitle.AutoSize = true;
			this.lblApplicationTitle.Font = new System.Drawing.Font("Arial", 14F);
			this.lblApplicationTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblApplicationTitle.Location = new System.Drawing.Point(30, 48);
			this.lblApplicationTitle.Name = "lblApplicationTitle";
			this.lblApplicationTitle.Size = new System.Drawing.Size(259, 22);
			this.lblApplicationTitle.TabIndex = 1;
			this.lblApplicationTitle.Text = "Новостной шлюз";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Garrino.DALVOBEX.Aggregator.SharedForms.Properties.Resources.Garrino_logo;
			this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBox1.Location = new System.Drawing.Point(461, 30);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(189, 59);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// lblSettingsInfo
			// 
			this.lblSettingsInfo.AutoSize = true;
			this.lblSettingsInfo.Location = new System.Drawing.Point(23, 439);
			this.lblSettingsInfo.Name = "lblSettingsInfo";
			this.lblSettingsInfo.Size = new System.Drawing.Size(367, 14);
			this.lblSettingsInfo.TabIndex = 8;
			this.lblSettingsInfo.Text = "Изменения сохраняются автоматически при закрытии окна настроек";
			// 
			// pictureBox2
			// 
			this.pictureBox2.ErrorImage = null;
			this.pictureBox2.Image = global::Garrino.DALVOBEX.Aggregator.SharedForms.Properties.Resources.info;
			this.pictureBox2.Location = new System.Drawing.Point(5, 437);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(16, 16);
			this.pictureBox2.TabIndex = 9;
			this.pictureBox2.TabStop = false;
			// 
			// pluginsProcessIcon
			// 
			this.pluginsProcessIcon.ErrorImage = global::Garrino.DALVOBEX.Aggregator.SharedForms.Properties.Resources.process;
			this.pluginsProcessIcon.Image = ((System.Drawing.Image)(resources.GetObject("pluginsProcessIcon.Image")));
			this.pluginsProcessIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pluginsProcessIcon.InitialImage = null;
			this.pluginsProcessIcon.Location = new System.Drawing.Point(649, 4);
			this.pluginsProcessIcon.Name = "pluginsProcessIcon";
			this.pluginsProcessIcon.Size = new System.Drawing.Size(22, 22);
			this.pluginsProcessIcon.TabIndex = 5;
			this.pluginsProcessIcon.TabStop = false;
			this.pluginsProcessIcon.Visible = false;
			// 
			// btnRefresh
			// 
			this.btnRefresh.BackColor = System.Drawing.Color.Transparent;
			this.btnRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRefresh.BackgroundImage")));
			this.btnRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnRefresh.Image = global::Garrino.DALVOBEX.Aggregator.SharedForms.Properties.Resources.Refresh;
			this.btnRefresh.Location = new System.Drawing.Point(649, 4);
			this.btnRefresh.MaximumSize = new System.Drawing.Size(23, 23);
			this.btnRefresh.MinimumSize = new System.Drawing.Size(23, 23);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(23, 23);
			this.btnRefresh.TabIndex = 6;
			this.btnRefresh.UseVisualStyleBackColor = false;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// processIcon
			// 
			this.processIcon.Image = ((System.Drawing.Image)(resources.GetObject("processIcon.Image")));
			this.processIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.processIcon.InitialImage = null;
			this.processIcon.Location = new System.Drawing.Point(277, 86);
			this.processIcon.Name = "processIcon";
			this.processIcon.Size = new System.Drawing.Size(18, 20);
			this.processIcon.TabIndex = 8;
			this.processIcon.TabStop = false;
			this.processIcon.Visible = false;
			// 
			// ApplicationSettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(698, 458);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.lblSettingsInfo);
			this.Controls.Add(this.settingsTabControl);
			this.Font = new System.Drawing.Font("Arial", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(680, 485);
			this.Name = "ApplicationSettingsForm";
			this.Padding = new System.Windows.Forms.Padding(5, 0, 5, 5);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Настройки";
			this.settingsTabControl.ResumeLayout(false);
			this.tabOutputFormats.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.tabLogging.ResumeLayout(false);
			this.tabNetwork.ResumeLayout(false);
			this.tabNetwork.PerformLayout();
			this.groupBoxSmtpSettings.ResumeLayout(false);
			this.groupBoxSmtpSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.AggregatorConfigBindingSource)).EndInit();
			this.proxySettingsGroupBox.ResumeLayout(false);
			this.proxySettingsPanel.ResumeLayout(false);
			this.proxySettingsPanel.PerformLayout();
			this.tabAbout.ResumeLayout(false);
			this.tabAbout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pluginsProcessIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.processIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private IContainer components;
		private TabControl settingsTabControl;
		private TabPage tabOutputFormats;
		private TabPage tabLogging;
		private TabPage tabNetwork;
		private Panel panel1;
		private Label lblUseProxy;
		private ComboBox proxyTypeComboBox;
		private GroupBox proxySettingsGroupBox;
		private GroupBox groupBoxSmtpSettings;
		private TextBox smtpFromTextBox;
		private TextBox smtpLoginTextBox;
		private TextBox smtpHostTextBox;
		private Panel proxySettingsPanel;
		private TextBox proxyAdressTextBox;
		private Label lblProxyPass;
		private TextBox proxyPasswordTextBox;
		private Label lblProxyLogin;
		private TextBox proxyLoginTextBox;
		private Label lblProxyPort;
		private Label lblProxyHost;
		private CheckBox useDefaultProxySettingsCheckBox;
		private BindingSource AggregatorConfigBindingSource;
		private MaskedTextBox proxyPortTextBox;
		private Label lblSmtpPort;
		private Label lblSmtpFrom;
		private Label lblSmtpPass;
		private Label lblSmtpLogin;
		private Label lblSmtpServer;
		private CheckBox smtpEnableTlsCheckBox;
		private MaskedTextBox smtpPortMaskedTextBox;
		private TextBox smtpPasswordTextBox;
		private ComboBox cmbxFilterDataSource;
		private Panel panel2;
		private Panel pnlDataSources;
		private TableLayoutPanel appSettingsPanel;
		private CustomControls.ProcessIcon pluginsProcessIcon;
		private TabPage tabAbout;
		private PictureBox pictureBox1;
		private Label lblVersion;
		private CustomControls.ProcessIcon processIcon;
		private LinkLabel lnkCheckUpdate;
		private CheckBox chbUseAutoUpdate;
		private LinkLabel linkLabel1;
		private Label label14;
		private Label label13;
		private Label lblSupport;
		private Label lblApplicationTitle;
		private Label lblAppVersion;
		private Label lblPhone;
		private CustomControls.RefreshButton btnRefresh;
		private Panel panel3;
		private Label lblSettingsInfo;
		private PictureBox pictureBox2;
		/// <summary>
		/// Set only by the public constructor, and the filter, refresh and panel-creation code
		/// dereferences it, so the private constructor alone leaves a form whose handlers would
		/// fail.
		/// </summary>
		private readonly AggregatorPluginsConfigurator _configurator;
		
		/// <summary>
		/// Builds the UI shared by every instance; it is private, so callers reach it only through
		/// the constructor that also supplies the configurator.
		/// </summary>
		private ApplicationSettingsForm()
		{
			InitializeComponent();

			// Runs after InitializeComponent so that the controls passed in already exist.
			ApplicationLanguageHelper.SetUiLanguage(this, "Properties.Resources", null);

			// Replaces the designer's type-only data source with the live configuration instance,
			// so bound fields read and write it.
			AggregatorConfigBindingSource.DataSource = Common.Aggregator.Current.Configuration;
			// Goes into row 1 of appSettingsPanel, the 202-pixel row between the 1-pixel row 0 and
			// the auto-sized row 2.
			var logger = new LoggerSettings(Common.Aggregator.Current.Logger.LogConfiguration);
			appSettingsPanel.Controls.Add(logger, 0, 1);
			
			var tooltip = new ToolTip();
			tooltip.SetToolTip(btnRefresh, Resources.RefreshPluginsToolTip);
			// Setting Checked raises CheckedChanged, which writes the same value back to the
			// configuration.
			chbUseAutoUpdate.Checked = Common.Aggregator.Current.Configuration.UseAutomaticUpdate;
			ShowInTaskbar = false;
			appSettingsPanel.Controls.Add(logger, 0, 1);
			// Fill makes the logger control take the whole 202-pixel row it sits in.
			logger.Dock = DockStyle.Fill;
			// Replaces the designer placeholder "1.0.0" with the running version.
			lblAppVersion.Text = ApplicationSettingsContext.Current.ApplicationVersion.ToString();
		}

		/// <summary>
		/// The only public way to create the form; the chained private constructor runs first, so
		/// the bindings and the logger control exist before any data source panel is added.
		/// </summary>
		public ApplicationSettingsForm(AggregatorPluginsConfigurator pluginsConfigurator)
			: this()
		{
			// Must be set before SetFilterDataSource, because the filter's change handler uses
			// _configurator.
			_configurator = pluginsConfigurator;

			AddDataSources(_configurator.GetActiveDataSources());
			// Setting SelectedIndex to 1 raises SelectedIndexChanged, which removes inactive
			// panels, so the window opens showing used sources only.
			SetFilterDataSource();

			// Added last, after the panels exist; Dispose removes it again.
			Common.Aggregator.Current.BriraraWebServiceConfigurationChanged += OnBriraraWebServiceConfigurationChanged;
		}

		/// <summary>
		/// Item order carries meaning for the change handler: index 0 shows all sources and index 1
		/// shows used sources only.
		/// </summary>
		private void SetFilterDataSource()
		{
			cmbxFilterDataSource.Items.AddRange(new object[] {Resources.AllDataSources, Resources.UsedDataSources});
			cmbxFilterDataSource.SelectedIndex = 1;
		}

		/// <summary>
		/// Refreshes every panel shown at the moment of the event, passing false where the
		/// plugin-installed handler passes true.
		/// </summary>
		private void OnBriraraWebServiceConfigurationChanged(object sender, EventArgs eventArgs)
		{
			foreach (var dataSourcePanel in GetCurrentDataSourcePanels())
			{
				dataSourcePanel.UpdatePluginInfo(false);
			}
		}

		/// <summary>
		/// A null array does nothing. Example: with panels for A and B present and sources A, B, C
		/// passed in, only a panel for C is created and added.
		/// </summary>
		private void AddDataSources(PluginDataModel[] dataSources)
		{
			if (dataSources != null)
			{
				var dsPanels = GetCurrentDataSourcePanels();
				for (int i = 0; i < dataSources.Length; i++)
				{
					// Panels are matched by PluginKey, so showing all sources again does not
					// create duplicate panels.
					if (dsPanels.Find(dsp => dsp.PluginKey == dataSources[i].PluginKey) == null)
					{
						var newDsPanel = CreateDataSourcePanel(dataSources[i]);
						if (newDsPanel != null)
						{
							// Each new panel reports installs to the form, which then refreshes
							// every panel, not only the one that installed.
							newDsPanel.OnPluginInstalled += DsPanelOnOnPluginInstalled;
							pnlDataSources.Controls.Add(newDsPanel);
						}
					}
				}

				// New panels start with separators off, so this only has to turn on the separators
				// between panels.
				SetSeparatorsVisibility();
			}
		}

		/// <summary>
		/// Example: with three panels, those at index 0 and 1 get separators and the one at index 2
		/// does not; with one panel or none nothing changes.
		/// </summary>
		private void SetSeparatorsVisibility()
		{
			var dsPanels = GetCurrentDataSourcePanels();
			// Only turns separators on, for every panel except the last in Controls order. Callers
			// must clear them first; RemoveInactiveDataSources does.
			if (dsPanels.Count > 1)
			{
				for (int i = 0; i < dsPanels.Count - 1; i++)
					dsPanels[i].SeparatorVisible = true;
			}
		}

		/// <summary>
		/// One install can change what other panels show, so all current panels refresh with true.
		/// </summary>
		private void DsPanelOnOnPluginInstalled(Object sender, EventArgs eventArgs)
		{
			foreach (var dataSourcePanel in GetCurrentDataSourcePanels())
			{
				dataSourcePanel.UpdatePluginInfo(true);
			}
		}

		/// <summary>
		/// Example: panels A (active), B (inactive) and C (active) lose their separators, B is
		/// removed, and then A gets a separator while C, now last, does not.
		/// </summary>
		private void RemoveInactiveDataSources()
		{
			var dsPanels = GetCurrentDataSourcePanels();
			// Removing controls inside this loop is fine because dsPanels is a separate snapshot
			// list, not pnlDataSources.Controls.
			foreach (var dsp in dsPanels)
			{
				dsp.SeparatorVisible = false;

				if (!dsp.IsActive)
					pnlDataSources.Controls.Remove(dsp);
			}
			SetSeparatorsVisibility();
		}

		/// <summary>
		/// Returns a new list on every call, so callers may add or remove controls from
		/// pnlDataSources while iterating the result.
		/// </summary>
		private List<DataSourcePanel> GetCurrentDataSourcePanels()
		{
			var dsPanelsList = new List<DataSourcePanel>();
			foreach (Control control in pnlDataSources.Controls)
			{
				var dsp = control as DataSourcePanel;
				if (dsp != null)
				{
					dsPanelsList.Add(dsp);
				}
			}
			return dsPanelsList;
		}

		/// <summary>
		/// A null model gives null, which AddDataSources skips. Each panel gets its own
		/// BindingContext, so its bindings keep their own current positions instead of sharing the
		/// form's.
		/// </summary>
		private DataSourcePanel CreateDataSourcePanel(PluginDataModel dataSource)
		{
			if (dataSource == null)
				return null;

			return new DataSourcePanel(_configurator, dataSource)
			       	{
			       		Dock = DockStyle.Top,
			       		SeparatorVisible = false,
			       		BindingContext = new BindingContext(),
			       	};
		}

		private void proxyTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 is the first entry, meaning no proxy; any other entry enables the proxy
			// fields.
			proxySettingsGroupBox.Enabled = ((ComboBox)sender).SelectedIndex != 0;
		}

		/// <summary>
		/// When the default proxy settings are checked, the address, port, login and password
		/// fields are disabled but keep their bound values.
		/// </summary>
		private void useDefaultProxySettingsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			proxySettingsPanel.Enabled = !((CheckBox) sender).Checked;
		}

		private void cmbxFilterDataSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			// 0 adds inactive sources, 1 removes them; -1 (no selection) does nothing.
			switch (((ComboBox) sender).SelectedIndex)
			{
				case 0:
					AddDataSources(_configurator.GetInactiveDataSources(true));
					break;
				case 1:
					RemoveInactiveDataSources();
					break;
			}
		}
		
		/// <summary>
		/// Writes straight into the shared configuration object; nothing is saved at this point.
		/// </summary>
		private void chbUseAutoUpdate_CheckedChanged(object sender, EventArgs e)
		{
			Common.Aggregator.Current.Configuration.UseAutomaticUpdate = chbUseAutoUpdate.Checked;
		}

		/// <summary>
		/// Hides the link and shows the progress icon, runs UpdateApplication asynchronously, and
		/// toggles both back in the completion callback.
		/// </summary>
		private void lnkCheckUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SwitchUpdateProcessVisibility();
			
			MethodInvoker updateInvoker = () => Common.Aggregator.Current.UpdateApplication();
			// The callback runs on a worker thread, so visibility changes go through
			// InvokeActionInUiThread. The toggle comes before EndInvoke so the link comes back
			// even when EndInvoke rethrows an exception from UpdateApplication.
			updateInvoker.BeginInvoke(ar =>
			                          	{
			                          		SwitchUpdateProcessVisibility();
			                          		updateInvoker.EndInvoke(ar);
			                          	}, null);
		}

		/// <summary>
		/// Toggles rather than sets, so calls must come in pairs: one before the background work
		/// and one after it.
		/// </summary>
		private void SwitchUpdateProcessVisibility()
		{
			MethodInvoker switchCheckUpdateLinkVisibility = () => lnkCheckUpdate.Visible = !lnkCheckUpdate.Visible;
			MethodInvoker switchProcessIconVisibility = () => processIcon.Visible = !processIcon.Visible;
			lnkCheckUpdate.InvokeActionInUiThread(switchCheckUpdateLinkVisibility);
			processIcon.InvokeActionInUiThread(switchProcessIconVisibility);
		}

		/// <summary>
		/// Button and icon sit at the same position, (649, 4), and the icon starts hidden, so each
		/// paired call swaps which of the two is visible.
		/// </summary>
		private void SwitchPluginsUpdateProcessVisibility()
		{
			MethodInvoker switchPluginsUpdateProcessVisibility = () =>
			                                                  	{
			                                                  		btnRefresh.Visible = !btnRefresh.Visible;
			                                                  		pluginsProcessIcon.Visible = !pluginsProcessIcon.Visible;
			                                                  	};
			btnRefresh.InvokeActionInUiThread(switchPluginsUpdateProcessVisibility);
		}

		/// <summary>
		/// Shows the progress icon in place of the button, reloads the available plugin list
		/// asynchronously, then updates the panels on the UI thread and swaps back. An exception
		/// from the reload surfaces at EndInvoke and is logged, after the button has already
		/// returned.
		/// </summary>
		private void btnRefresh_Click(object sender, EventArgs e)
		{
			SwitchPluginsUpdateProcessVisibility();

			MethodInvoker pluginsRefreshInvoker = () => _configurator.UpdateAvailablePluginsList();
			pluginsRefreshInvoker.BeginInvoke(ar =>
				                                                     {
				                                                     	MethodInvoker invoker = () => {
				                                                     		foreach(var dsp in GetCurrentDataSourcePanels())
				                                                     		{
				                                                     			// Runs for whatever panels exist when the reload
				                                                     			// finishes, including panels added through the
				                                                     			// filter in the meantime.
				                                                     			dsp.SetInactiveOutputFormatsVisibity(true);
				                                                     		}
				                                                     	};
				                                                     	// Invoke blocks until the panels are updated on the
				                                                     	// UI thread, so the button reappears only after
				                                                     	// that. A window closed meanwhile refuses the
				                                                     	// Invoke: the error goes to the log.
				                                                     	try
				                                                     	{
				                                                     		Invoke(invoker);
				                                                     		SwitchPluginsUpdateProcessVisibility();
				                                                     		pluginsRefreshInvoker.EndInvoke(ar);
				                                                     	}
				                                                     	catch (Exception ex)
				                                                     	{
				                                                     		Common.Aggregator.Current.Logger.WriteToLog(ex);
				                                                     	}
			                                                     }, null);

		}
	}
}
