/*
 * Shows one output-format plug-in as a row bound through formDataSource to a PluginDataModel: an
 * activation check box, the plug-in name, its configuration string, and either an install link or
 * a settings button. Toggling the check box or clicking the link runs SetPluginStatus
 * asynchronously through an OperationExecutor delegate. SetProcessing puts the row into a busy
 * state until that call finishes. Results are reported to subscribers through
 * OutputFormatStatusChanged. The two-argument constructor supplies the configurator and the model
 * that the other members read.
 */
using System;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Plugins;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls;
using Garrino.DALVOBEX.Aggregator.Utilites.Delegates;
using Garrino.DALVOBEX.Aggregator.Utilites.UI;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    public partial class OutputFormatItem : PluginControlBase
    {
        #region public delegates
        /// <summary>
        /// Signature of OutputFormatStatusChanged handlers; the sender is the row whose plug-in
        /// status changed.
        /// </summary>
        public delegate void OutputFormatStatusChangedEventHandler(object sender, PluginStatusChangedEventArgs args);
        #endregion

        #region public constructors
        /// <summary>
        /// Parameterless form, chained by the model constructor, which then adds the configurator
        /// and the model.
        /// </summary>
        public OutputFormatItem()
        {
            InitializeComponent();
            ApplicationLanguageHelper.SetUiLanguage(this);
        }

        public OutputFormatItem(AggregatorPluginsConfigurator pluginsConfigurator, PluginDataModel outputFormatModel) : this()
        {
            Configurator = pluginsConfigurator;
            // Setting the data source feeds the bindings to IsActive, PluginName and
            // ConfigurationUIString made in InitializeComponent.
            formDataSource.DataSource = outputFormatModel;
            // The install state is read once here; after this, only a successful install from
            // lnkInstall changes the layout.
            SetInstallButtonState(outputFormatModel.IsInstalled);
        }

        /// <summary>
        /// Shows either the install link, with the check box disabled and settings hidden, or the
        /// settings button with the check box enabled; never both.
        /// </summary>
        private void SetInstallButtonState(bool isInstalled)
        {
            if (!isInstalled)
            {
                chbIsActive.Enabled = false;
                lnkInstall.Visible = true;
                btnSettings.Visible = false;
            }
            else
            {
                chbIsActive.Enabled = true;
                lnkInstall.Visible = false;
                btnSettings.Visible = true;
            }
        }
        #endregion

        #region public properties
        public PluginDataModel DataModel
        {
            get
            {
                // Returns null when the data source is not a PluginDataModel.
                return formDataSource.DataSource as PluginDataModel;
            }
        }
        #endregion
        #region public methods
        /// <summary>
        /// Recomputes the configuration string through the configurator, then pushes it to the
        /// bound label.
        /// </summary>
        public void UpdatePluginInfo()
        {
            Configurator.UpdatePluginConfigurationUIString(DataModel);
            // Without this reset the bound controls keep the values they read before the update.
            formDataSource.ResetCurrentItem();
        }

        #endregion

        #region event handlers
        /// <summary>
        /// Attached only on Load, so it handles later toggles; each toggle starts its own
        /// asynchronous call.
        /// </summary>
        private void chbIsActive_CheckedChanged(object sender, EventArgs e)
        {
            SetProcessing(true);
            // Checked true maps to Activated and false to Deactivated; the same value is sent
            // later in the event.
            var statusType = chbIsActive.Checked
                                 ? PluginStatusChangedTypes.Activated
                                 : PluginStatusChangedTypes.Deactivated;

            var processor = new OperationExecutor<PluginStatusChangedTypes, bool>(SetPluginStatus);
            // The callback runs on a worker thread. The busy state is cleared before EndInvoke; an
            // exception from the operation goes to the log, and the event still refreshes the rows
            // from the plug-ins' models.
            processor.BeginInvoke(statusType, ar =>
            {
                                                  SetProcessing(false);
                                                  try
                                                  {
                                                      processor.EndInvoke(ar);
                                                  }
                                                  catch (Exception ex)
                                                  {
                                                      Common.Aggregator.Current.Logger.WriteToLog(ex);
                                                  }
                                                  OnOutputFormatStatusChanged(statusType);
            }, null);
        }

        /// <summary>
        /// The busy state disables the check box, hides the settings button and install link, and
        /// shows the icon. The idle state does not bring back the install link, so the install path
        /// restores the layout through SetInstallButtonState.
        /// </summary>
        private void SetProcessing(bool processing)
        {
            UIHelper.InvokeActionInUiThread(chbIsActive, processing
                                                            ? new MethodInvoker(() =>
                                                            {
                                                                chbIsActive.Enabled = false;
                                                                btnSettings.Visible = false;
                                                                processIcon.Visible = true;
                                                                lnkInstall.Visible = false;
                                                            })
                                                            : new MethodInvoker(() =>
                                                            {
                                                                chbIsActive.Enabled = true;
                                                                processIcon.Visible = false;
                                                                btnSettings.Visible = true;
                                                            }));
        }

        /// <summary>
        /// Runs on a worker thread. Activate and Deactivate return true and let their exceptions
        /// reach EndInvoke. Install returns the configurator's result, maps BaseAggregatorException
        /// to false, and passes other exceptions on.
        /// </summary>
        private bool SetPluginStatus(PluginStatusChangedTypes pluginStatus)
        {
            switch (pluginStatus)
            {
                case PluginStatusChangedTypes.Activated:
                    Configurator.ActivatePlugin(DataModel);
                    break;
                case PluginStatusChangedTypes.Deactivated:
                    Configurator.DeactivatePlugin(DataModel);
                    break;
                case PluginStatusChangedTypes.Installed:
                    try
                    {
                        return Configurator.InstallPlugin(DataModel);
                    }
                    catch (BaseAggregatorException)
                    {
                        return false;
                    }
            }

            // Reached for Activated, Deactivated and any status without a case.
            return true;
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // The primary screen's working-area size is passed to the configurator; the row
            // rebinds only when ConfigurePlugin returns true.
            if (Configurator.ConfigurePlugin((PluginDataModel)formDataSource.DataSource,
                                                System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size))
            {
                formDataSource.ResetCurrentItem();
            }
        }

        private void OutputFormatItem_Load(object sender, EventArgs e)
        {
            // Subscribing here rather than in the designer means Checked changes made before Load
            // start no activation.
            chbIsActive.CheckedChanged += chbIsActive_CheckedChanged;
        }
        #endregion

        #region public OutputFormatStatusChanged event
        public event OutputFormatStatusChangedEventHandler OutputFormatStatusChanged;
        /// <summary>
        /// Raised from the worker thread after an activation change, but from the UI thread after
        /// an install, so handlers may need to marshal.
        /// </summary>
        public void OnOutputFormatStatusChanged(PluginStatusChangedTypes statusChangedType)
        {
            // The local copy stops a subscriber that removes itself between the check and the call
            // from causing a null reference.
            OutputFormatStatusChangedEventHandler handler = OutputFormatStatusChanged;
            if (handler != null)
            {
                handler(this, new PluginStatusChangedEventArgs(statusChangedType));
            }
        }
        #endregion OutputFormatStatusChanged event

        private void lnkInstall_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SetProcessing(true);
            var processor = new OperationExecutor<PluginStatusChangedTypes, bool>(SetPluginStatus);
            processor.BeginInvoke(PluginStatusChangedTypes.Installed, ar =>
            {
                // Runs on the UI thread through Invoke. Success switches the row to the installed
                // layout and raises Installed; failure restores the install link and shows an
                // error message.
                var action = new Action<bool>(result =>
                                                  {
                                                      SetProcessing(false);
                                                      if (result)
                                                      {
                                                          SetInstallButtonState(true);
                                                          OnOutputFormatStatusChanged(
                                                              PluginStatusChangedTypes.Installed);
                                                      }
                                                      else
                                                      {
                                                          SetInstallButtonState(false);
                                                          MessageBox.Show("При установке плагина возникла ошибка");
                                                      }
                                                  });
                // An exception from the install, or from the panels' handling of it (a data source
                // that fails to install), goes to the log.
                try
                {
                    // EndInvoke yields SetPluginStatus's bool, which Invoke passes to the action
                    // as its argument.
                    Invoke(action, processor.EndInvoke(ar));
                }
                catch (Exception ex)
                {
                    Common.Aggregator.Current.Logger.WriteToLog(ex);
                }
            }, null);
        }
    }
}
