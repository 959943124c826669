using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers
{
    /// <summary>
    /// Подписывает элементы управления строками ресурсов их сборки.
    /// </summary>
    public static class ApplicationLanguageHelper
    {
        /// <summary>
        /// Ищет в наборе ресурсов resourcesName сборки элемента строку с именем каждого элемента
        /// (сам элемент и все вложенные) и, если она есть, ставит её в Text.
        /// </summary>
        public static void SetUiLanguage(Control control, string resourcesName = "Properties.Resources", CultureInfo culture = null)
        {
            var assembly = control.GetType().Assembly;
            var resources = new ResourceManager(assembly.GetName().Name + "." + resourcesName, assembly);
            try
            {
                SetText(control, resources, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
        }

        private static void SetText(Control control, ResourceManager resources, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(control.Name))
            {
                string text = resources.GetString(control.Name, culture);
                if (text != null)
                {
                    control.Text = text;
                }
            }

            foreach (Control child in control.Controls)
            {
                SetText(child, resources, culture);
            }
        }
    }
}
