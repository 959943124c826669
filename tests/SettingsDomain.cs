using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Configuration;

namespace BackEnd.Tests
{
    /// <summary>
    /// Runs a check in an AppDomain of its own, as the settings program would run: the aggregator
    /// is one per domain, and the domain's Plugins folder is a fresh copy of the built one.
    /// </summary>
    internal static class SettingsDomain
    {
        public static string PluginsFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"); }
        }

        /// <summary>
        /// Handed to the next check as the domain's data "argument".
        /// </summary>
        public static string Argument { get; set; }

        public static void Run(CrossAppDomainDelegate check, params string[] withoutPlugins)
        {
            if (Directory.Exists(PluginsFolder))
            {
                Directory.Delete(PluginsFolder, true);
            }

            Directory.CreateDirectory(PluginsFolder);
            foreach (var file in Directory.GetFiles(Path.Combine(TestFolders.InstallFolder, "Plugins"), "*.dll")
                .Where(file => !withoutPlugins.Contains(Path.GetFileName(file))))
            {
                File.Copy(file, Path.Combine(PluginsFolder, Path.GetFileName(file)));
            }

            var domain = AppDomain.CreateDomain("settings window", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.SetData("argument", Argument);
                domain.DoCallBack(check);
                var failure = domain.GetData("failure") as string;
                if (failure != null)
                {
                    throw new Xunit.Sdk.XunitException(failure);
                }
            }
            finally
            {
                domain.DoCallBack(UnloadPlugins);
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// The plug-ins' domains go with the check's: mono crashes a later domain's log when one
        /// that wrote its log leaves them behind.
        /// </summary>
        private static void UnloadPlugins()
        {
            var manager = Field<object>(Garrino.DALVOBEX.Aggregator.Common.Aggregator.Current, "pluginManager");
            if (manager != null)
            {
                foreach (var plugin in Field<Dictionary<Guid, AppDomain>>(manager, "activeAppDomains").Values)
                {
                    AppDomain.Unload(plugin);
                }
            }
        }

        /// <summary>
        /// Assertion failures can't cross domains: the check's failure is handed out as text.
        /// </summary>
        public static void Guard(Action check)
        {
            try
            {
                check();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("failure", ex.ToString());
            }
        }

        public static T SavedConfiguration<T>() where T : Garrino.DALVOBEX.Aggregator.Public.BaseTypes.Configuration, new()
        {
            return (T)ConfigurationManager.LoadConfiguration().GetConverter().LoadConfigurationByKey(new T().ConfigurationKey, typeof(T));
        }

        /// <summary>
        /// Acts on the next modal dialog of type T once it is open (from a timer that its message
        /// loop runs): the last one opened.
        /// </summary>
        public static void WhenDialogOpens<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.OfType<T>().LastOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    act(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// A private field of a control, such as one of its child controls.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Shows a plug-in's settings control in a form, as PluginWrapper.ConfigurePlugin does.
        /// </summary>
        public static Form Show(Control control)
        {
            var form = new Form { AutoSize = true };
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static Control[] Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child))).ToArray();
        }
    }
}
