/*
 * Tests the settings window and the plug-ins configurator it holds inside the settings domain,
 * sometimes calling the configurator directly and sometimes showing ApplicationSettingsForm and
 * working its controls. Results are read back from the saved file through
 * SettingsDomain.SavedConfiguration, or from the log through LogContains. Plug-ins the server
 * offers are described in plugins.txt, one per line, as file, key, data source key, name and a
 * true or false flag, all separated by "|". Message boxes and dialogs opened from a click are
 * closed by Windows Forms timers, whose ticks run on the UI thread while the modal loop pumps
 * messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.Common.Configuration;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.SharedForms;
using Garrino.DALVOBEX.Aggregator.SharedForms.UserControls;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The settings window and the configurator it holds, as the settings program runs them,
    /// under Xvfb.
    /// </summary>
    [Collection("Configuration file")]
    public class SettingsWindowTests
    {
        /// <summary>
        /// Key of the PDF output plug-in.
        /// </summary>
        private static readonly Guid PdfOutput = new Guid("6EC6A40F-1E3A-4E3A-804C-5A7DB3B299AB");
        private static readonly Guid XmlOutput = new Guid("3570A081-FED7-4EE0-B1C0-CC028B40E93C");
        /// <summary>
        /// Key that plugins.txt gives to the file that is not an assembly.
        /// </summary>
        private static readonly Guid BrokenOutput = new Guid("B0B0B0B0-0000-4000-8000-000000000001");
        /// <summary>
        /// The real XML output file, copied from the install's Plugins folder into the server's
        /// offer.
        /// </summary>
        private const string XmlOutputFile = "Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput.dll";
        private const string NewsSourceFile = "Garrino.DALVOBEX.Aggregator.WebServiceNewsDataSource.dll";

        [Fact]
        public void SwitchingAFormatOnAndOffChangesTheSavedActiveKeys()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret", configuration => configuration.ActivePluginsKeys = new[] { Gateway.NewsSource }.ToList());
                SettingsDomain.Run(SwitchPdfOnAndOff);
            }
        }

        /// <summary>
        /// Activates and then deactivates the PDF output through the configurator and checks the
        /// saved ActivePluginsKeys after each step.
        /// </summary>
        private static void SwitchPdfOnAndOff()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var configurator = Aggregator.Current.GetPluginsConfigurator();
                // Single throws unless the PDF output is listed exactly once among the news
                // source's inactive formats.
                var pdf = configurator.GetInactiveOutputFormats(Gateway.NewsSource, false).Single(model => model.PluginKey == PdfOutput);

                // The PDF key must be in the saved keys and among the source's active formats
                // after each save.
                configurator.ActivatePlugin(pdf);
                Aggregator.Current.SaveConfiguration();
                Assert.Contains(PdfOutput, SettingsDomain.SavedConfiguration<AggregatorConfiguration>().ActivePluginsKeys);
                Assert.Contains(configurator.GetActiveFormatsForDataSource(Gateway.NewsSource), model => model.PluginKey == PdfOutput);

                configurator.DeactivatePlugin(pdf);
                Aggregator.Current.SaveConfiguration();
                Assert.DoesNotContain(PdfOutput, SettingsDomain.SavedConfiguration<AggregatorConfiguration>().ActivePluginsKeys);
            });
        }

        /// <summary>
        /// Right after OK in a row's "…" dialog, the row shows the plug-in's new summary.
        /// </summary>
        [Fact]
        public void AfterOkInARowsDialogTheRowShowsThePluginsNewSummary()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret", configuration => configuration.ActivePluginsKeys = new[] { Gateway.NewsSource, PdfOutput }.ToList());
                gateway.StartStandIn();
                SettingsDomain.Run(AddPdfRuleFromItsRow);
            }
        }

        /// <summary>
        /// Opens the window, adds a PDF rule through the row's "…" dialog and checks the row's
        /// summary label right after OK.
        /// </summary>
        private static void AddPdfRuleFromItsRow()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                using (var form = new ApplicationSettingsForm(Aggregator.Current.GetPluginsConfigurator()))
                {
                    form.Show();
                    // DoEvents lets the window lay out its rows before they are searched.
                    Application.DoEvents();
                    var row = SettingsDomain.Controls(form).OfType<OutputFormatItem>().Single(item => item.DataModel.PluginKey == PdfOutput);
                    // The dialog opens in the plug-in's own domain, so the rule is added from there.
                    var manager = SettingsDomain.Field<object>(Aggregator.Current, "pluginManager");
                    // activeAppDomains maps each plug-in key to the domain the plug-in runs in.
                    // DoCallBack registers the dialog handler inside the PDF domain, so it is in
                    // place before btnSettings opens the dialog there.
                    SettingsDomain.Field<Dictionary<Guid, AppDomain>>(manager, "activeAppDomains")[PdfOutput].DoCallBack(AddRuleInPdfDialog);
                    SettingsDomain.Field<Button>(row, "btnSettings").PerformClick();
                    // The label must already show one forwarding rule when the click returns.
                    Assert.Equal("Настроено 1 правило пересылки", SettingsDomain.Field<Label>(row, "lblConfigurationString").Text);
                }
            });
        }

        /// <summary>
        /// Runs in the PDF plug-in's domain and fills in the settings dialog and then the rule form
        /// that it opens.
        /// </summary>
        private static void AddRuleInPdfDialog()
        {
            SettingsDomain.WhenDialogOpens<Form>(dialog =>
            {
                // Exactly one configuration control must sit in the dialog.
                var control = SettingsDomain.Controls(dialog).OfType<ConfigurationControlBase>().Single();
                // The rule form's type there is the one loaded from the Plugins folder, not the tests' own.
                SettingsDomain.WhenDialogOpens<Form>(rule =>
                {
                    SettingsDomain.Field<TextBox>(rule, "txtCatalog").Text = "/tmp/pdf-rule";
                    SettingsDomain.Field<Button>(rule, "btnOk").PerformClick();
                });
                ((Button)control.AddRuleButton).PerformClick();
                control.OkButton.PerformClick();
            });
        }

        [Fact]
        public void APluginTheServerOffersIsInstalledIntoThePluginsFolderAndListed()
        {
            using (var gateway = new Gateway())
            {
                var offered = Directory.CreateDirectory(Path.Combine(gateway.Data, "plugins")).FullName;
                File.Copy(Path.Combine(TestFolders.InstallFolder, "Plugins", XmlOutputFile), Path.Combine(offered, XmlOutputFile));
                // One offer line for the XML output under the news source, with its flag false.
                File.WriteAllText(Path.Combine(offered, "plugins.txt"), XmlOutputFile + "|" + XmlOutput + "|" + Gateway.NewsSource + "|XML|false\n");
                gateway.Configure("secret", configuration => configuration.ActivePluginsKeys = new[] { Gateway.NewsSource }.ToList());
                gateway.StartStandIn();
                // The extra argument passes the offered file's name to Run along with the method.
                SettingsDomain.Run(InstallOfferedXmlOutput, XmlOutputFile);
            }
        }

        private static void InstallOfferedXmlOutput()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var configurator = Aggregator.Current.GetPluginsConfigurator();
                // Called with true, the list includes formats the server offers, and the XML
                // output must appear once and not yet be installed.
                var offered = configurator.GetInactiveOutputFormats(Gateway.NewsSource, true).Single(model => model.PluginKey == XmlOutput);
                Assert.False(offered.IsInstalled);

                // After the install, the file must be in the plug-ins folder and the format must
                // be listed as installed.
                Assert.True(configurator.InstallPlugin(offered));
                Assert.True(File.Exists(Path.Combine(SettingsDomain.PluginsFolder, XmlOutputFile)));
                Assert.Contains(configurator.GetInactiveOutputFormats(Gateway.NewsSource, false), model => model.PluginKey == XmlOutput && model.IsInstalled);
            });
        }

        [Fact]
        public void SmtpSettingsEditedInTheWindowAreSavedAndTheLogSwitchesRefuseAMissingFolderOrSender()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                SettingsDomain.Run(EditSmtpAndTryFileLogWithoutFolder);
            }
        }

        /// <summary>
        /// Edits the SMTP host in the window, tries to switch on the file log and the e-mail log
        /// while they are not set up, and checks the saved host.
        /// </summary>
        private static void EditSmtpAndTryFileLogWithoutFolder()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                // An empty folder with the file log off is the case the window must refuse when
                // the file log is switched on.
                Aggregator.Current.Logger.LogConfiguration.LogCatalog = string.Empty;
                Aggregator.Current.Logger.LogConfiguration.UseFileLog = false;
                Aggregator.Current.Logger.LogConfiguration.LogEmailTo = "admin@news.test";
                using (var form = new ApplicationSettingsForm(Aggregator.Current.GetPluginsConfigurator()))
                {
                    form.Show();
                    // The host box is found by its binding to SmtpHost rather than by its name,
                    // and Single requires exactly one such box.
                    var smtpHost = SettingsDomain.Controls(form).OfType<TextBox>().Single(box => box.DataBindings.Cast<Binding>()
                        .Any(binding => binding.BindingMemberInfo.BindingField == "SmtpHost"));
                    var tab = smtpHost.Parent;
                    // Walks up to the nearest TabPage and selects it, so that the box is shown
                    // before it is edited.
                    while (!(tab is TabPage))
                    {
                        tab = tab.Parent;
                    }

                    ((TabControl)tab.Parent).SelectedTab = (TabPage)tab;
                    Application.DoEvents();
                    smtpHost.Text = "mail.news.test";
                    smtpHost.DataBindings["Text"].WriteValue();

                    // The file log without a folder: the window says so in a message box and leaves it off.
                    var fileLog = SettingsDomain.Controls(SettingsDomain.Controls(form).OfType<LoggerSettings>().Single()).OfType<CheckBox>().Single(box => box.Name == "FileCheckBox");
                    var messages = 0;
                    // Every 200 ms, every open form other than the window is counted as one
                    // message and closed.
                    var closer = new Timer { Interval = 200 };
                    closer.Tick += (sender, e) =>
                    {
                        foreach (var message in Application.OpenForms.Cast<Form>().Where(open => open != form).ToList())
                        {
                            messages++;
                            message.Close();
                        }
                    };
                    closer.Start();
                    // Setting Checked runs the window's check handler, which returns only after
                    // the message box is closed.
                    fileLog.Checked = true;
                    closer.Stop();
                    // One message, the switch still off and UseFileLog false show that the file
                    // log was refused.
                    Assert.Equal(1, messages);
                    Assert.False(fileLog.Checked);
                    Assert.False(Aggregator.Current.Logger.LogConfiguration.UseFileLog);

                    // The e-mail log with the mail server's host but no sender: refused the same way.
                    var emailLog = SettingsDomain.Field<CheckBox>(SettingsDomain.Controls(form).OfType<LoggerSettings>().Single(), "emailCheckBox");
                    closer.Start();
                    emailLog.Checked = true;
                    closer.Stop();
                    // The count rises to two, so the e-mail log also raised exactly one message.
                    Assert.Equal(2, messages);
                    Assert.False(emailLog.Checked);
                    Assert.False(Aggregator.Current.Logger.LogConfiguration.UseEmailLog);
                }

                // What the settings program does when its window closes.
                Aggregator.Current.SaveConfiguration(true);
                // The host typed into the window must have reached the saved file.
                Assert.Equal("mail.news.test", SettingsDomain.SavedConfiguration<AggregatorConfiguration>().SmtpHost);
            });
        }

        /// <summary>
        /// A Cancel in the file log's dialog keeps the folder, and the file log switched off
        /// afterwards on the Logging tab is saved.
        /// </summary>
        [Fact]
        public void AfterACancelledFileLogDialogTheFileLogSwitchedOffIsSaved()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(CancelFileLogDialogAndSwitchFileLogOff);
            }
        }

        /// <summary>
        /// Opens the file log's dialog, edits and cancels it, switches the file log off and checks
        /// that the saved folder did not change.
        /// </summary>
        private static void CancelFileLogDialogAndSwitchFileLogOff()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                // The folder before the dialog, compared with the saved one at the end.
                var folder = Aggregator.Current.Logger.LogConfiguration.LogCatalog;
                using (var form = new ApplicationSettingsForm(Aggregator.Current.GetPluginsConfigurator()))
                {
                    form.Show();
                    var logger = SettingsDomain.Controls(form).OfType<LoggerSettings>().Single();
                    // The logger settings sit two levels below their TabPage.
                    var tab = (TabPage)logger.Parent.Parent;
                    ((TabControl)tab.Parent).SelectedTab = tab;
                    Application.DoEvents();
                    var canceller = new Timer { Interval = 100 };
                    canceller.Tick += (sender, e) =>
                    {
                        // The first open form other than the window is taken as the file log's
                        // dialog, and the timer stops at once so that only one dialog is handled.
                        var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open != form);
                        if (dialog != null)
                        {
                            canceller.Stop();
                            var settings = SettingsDomain.Controls(dialog).OfType<FileLogSettings>().Single();
                            var catalog = SettingsDomain.Field<TextBox>(settings, "logCatalogTextBox");
                            catalog.Text = "/tmp/cancelled";
                            // WriteValue pushes the edited folder into the bound object, so the
                            // dialog's Cancel has a change to undo.
                            catalog.DataBindings["Text"].WriteValue();
                            settings.CancelButton.PerformClick();
                        }
                    };
                    canceller.Start();
                    SettingsDomain.Field<Button>(logger, "fileSettingsButton").PerformClick();
                    // A stopped timer shows that the dialog opened and was cancelled while the
                    // click ran.
                    Assert.False(canceller.Enabled);
                    SettingsDomain.Field<CheckBox>(logger, "FileCheckBox").Checked = false;
                }

                Aggregator.Current.SaveConfiguration(true);
                // The file log must be saved as off, with the folder it had before.
                var saved = SettingsDomain.SavedConfiguration<LogConfiguration>();
                Assert.False(saved.UseFileLog);
                Assert.Equal(folder, saved.LogCatalog);
            });
        }

        /// <summary>
        /// The log of the window's aggregator.
        /// </summary>
        private static bool LogContains(string text)
        {
            // Reads the log from the folder set in the window's aggregator's configuration.
            return Gateway.LogTextIn(Aggregator.Current.Logger.LogConfiguration.LogCatalog).Contains(text);
        }

        /// <summary>
        /// The window is closed while its plug-in list refresh waits behind the daily one (which
        /// holds the same lock).
        /// </summary>
        [Fact]
        public void AClosedWindowIsLeftOutOfWebServiceChangesAndOfItsRefreshEndingLater()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                SettingsDomain.Run(CloseWindowDuringPluginListRefresh);
            }
        }

        /// <summary>
        /// Holds updateLocker on the test thread so that the window's refresh waits behind it, then
        /// closes the window before releasing the lock.
        /// </summary>
        private static void CloseWindowDuringPluginListRefresh()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var dailyRefresh = SettingsDomain.Field<object>(Aggregator.Current, "updateLocker");
                System.Threading.Monitor.Enter(dailyRefresh);
                var form = new ApplicationSettingsForm(Aggregator.Current.GetPluginsConfigurator());
                form.Show();
                Application.DoEvents();
                // The refresh started here blocks on the lock held above until Exit.
                SettingsDomain.Field<Button>(form, "btnRefresh").PerformClick();
                form.Close();
                // Releasing the lock only after Close makes the refresh end on a window that is
                // already closed.
                System.Threading.Monitor.Exit(dailyRefresh);

                // Reads the event's backing delegate by name; it is null when there are no
                // subscribers.
                var handlers = SettingsDomain.Field<EventHandler>(Aggregator.Current, "BriraraWebServiceConfigurationChanged");
                // No handler may still target the closed window.
                Assert.True(handlers == null || handlers.GetInvocationList().All(handler => handler.Target != form));
                // The refresh's end on the closed window has to be logged under the handler's
                // name.
                Gateway.WaitFor(() => LogContains("btnRefresh_Click"), "the refresh's end on the closed window logged");
            });
        }

        /// <summary>
        /// The window shows every data source; the row of the format the stand-in offers is
        /// installed from it.
        /// </summary>
        private static OutputFormatItem InstallFromRow(ApplicationSettingsForm form, Guid format)
        {
            form.Show();
            // Index 0 of the data source filter makes the window show every data source, so the
            // offered row is present.
            SettingsDomain.Field<ComboBox>(form, "cmbxFilterDataSource").SelectedIndex = 0;
            Application.DoEvents();
            var row = SettingsDomain.Controls(form).OfType<OutputFormatItem>().Single(item => item.DataModel.PluginKey == format);
            // Invokes the private link handler with null arguments, as a click on the install link
            // would.
            row.GetType().GetMethod("lnkInstall_LinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(row, new object[] { null, null });
            return row;
        }

        /// <summary>
        /// The server offers a plug-in file that does not load: it installs, and switching it on
        /// fails.
        /// </summary>
        [Fact]
        public void AnInstalledFormatThatFailsToLoadIsLoggedAndStaysOffWhenSwitchedOn()
        {
            using (var gateway = new Gateway())
            {
                var offered = Directory.CreateDirectory(Path.Combine(gateway.Data, "plugins")).FullName;
                // A text file under a DLL name is offered, so it installs as a file but cannot
                // load as an assembly.
                File.WriteAllText(Path.Combine(offered, "Broken.dll"), "not a plug-in");
                File.WriteAllText(Path.Combine(offered, "plugins.txt"), "Broken.dll|" + BrokenOutput + "|" + Gateway.NewsSource + "|Broken|false\n");
                gateway.Configure("secret", configuration => configuration.ActivePluginsKeys = new List<Guid>());
                gateway.StartStandIn();
                SettingsDomain.Run(InstallAndSwitchOnBrokenOutput);
            }
        }

        /// <summary>
        /// Installs the broken format from its row, switches it on and checks that the switch goes
        /// back off and that the key is not saved.
        /// </summary>
        private static void InstallAndSwitchOnBrokenOutput()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                using (var form = new ApplicationSettingsForm(Aggregator.Current.GetPluginsConfigurator()))
                {
                    var row = InstallFromRow(form, BrokenOutput);
                    var active = SettingsDomain.Field<CheckBox>(row, "chbIsActive");
                    // DoEvents runs inside each wait so that the install's updates reach the row;
                    // an enabled switch means the install has finished.
                    Gateway.WaitFor(() => { Application.DoEvents(); return active.Enabled; }, "the install");
                    active.Checked = true;
                    // The failed load must be logged under the check handler's name.
                    Gateway.WaitFor(() => { Application.DoEvents(); return LogContains("chbIsActive_CheckedChanged"); }, "the failed load logged");
                    // Only a switch shown enabled and unchecked counts as the end of the failed
                    // activation.
                    Gateway.WaitFor(() => { Application.DoEvents(); return active.Enabled && !active.Checked; }, "the switch shown off");
                    Assert.False(row.DataModel.IsActive);
                }

                Aggregator.Current.SaveConfiguration();
                // The broken key must not be saved among the active keys.
                Assert.DoesNotContain(BrokenOutput, SettingsDomain.SavedConfiguration<AggregatorConfiguration>().ActivePluginsKeys);
            });
        }

        /// <summary>
        /// The server offers the XML output and its data source, but has no file for the source.
        /// </summary>
        [Fact]
        public void AFormatInstalledWithADataSourceThatFailsToInstallIsLogged()
        {
            using (var gateway = new Gateway())
            {
                var offered = Directory.CreateDirectory(Path.Combine(gateway.Data, "plugins")).FullName;
                File.Copy(Path.Combine(TestFolders.InstallFolder, "Plugins", XmlOutputFile), Path.Combine(offered, XmlOutputFile));
                // The second line offers the news source with Guid.Empty as its data source key
                // and its flag true, but no file is copied for it.
                File.WriteAllText(Path.Combine(offered, "plugins.txt"), XmlOutputFile + "|" + XmlOutput + "|" + Gateway.NewsSource + "|XML|false\n" +
                    NewsSourceFile + "|" + Gateway.NewsSource + "|" + Guid.Empty + "|Новости|true\n");
                gateway.Configure("secret", configuration => configuration.ActivePluginsKeys = new List<Guid>());
                gateway.StartStandIn();
                SettingsDomain.Run(InstallXmlOutputWithItsSource, XmlOutputFile, NewsSourceFile);
            }
        }

        private static void InstallXmlOutputWithItsSource()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                using (var form = new ApplicationSettingsForm(Aggregator.Current.GetPluginsConfigurator()))
                {
                    InstallFromRow(form, XmlOutput);
                    // The text searched for matches the log message exactly as the code writes it.
                    Gateway.WaitFor(() => { Application.DoEvents(); return LogContains("Failed to installed plugin"); }, "the source's failed install logged");
                    // The XML output's own file must still be installed even though its source
                    // failed to install.
                    Assert.True(File.Exists(Path.Combine(SettingsDomain.PluginsFolder, XmlOutputFile)));
                }
            });
        }
    }
}
