/*
 * Builds an XML snapshot of each active plugin's current configuration once, in the constructor,
 * and ToString returns it. Starting from an empty configs root, each key in the manager's active
 * list becomes a config element with a guid attribute. Each item of a ConfigurationSet becomes an
 * item element. String arrays, Guid lists and Guid-to-bool dictionaries become child s elements,
 * and other values become HTML-encoded text. Items named UpdateMark, FailedNewsIds and Feeds are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using Garrino.DALVOBEX.Aggregator.Configuration.Objects;
using Garrino.DALVOBEX.Aggregator.PluginManagement;

namespace Garrino.DALVOBEX.Aggregator.Common
{
    public class PluginConfigurationHelper
    {
        private const string CONFIGURATION_CONTAINER = "<configs></configs>";
        /// <summary>
        /// Every node is created from this document, because AppendChild throws for nodes owned by
        /// another XmlDocument.
        /// </summary>
        private XmlDocument outDocument;

        public PluginConfigurationHelper(PluginManager manager)
        {
            Manager = manager;
            outDocument = new XmlDocument();
            outDocument.LoadXml(CONFIGURATION_CONTAINER);
            // Parsing runs only here, so configuration changes after construction are not
            // reflected.
            ParsePlugins();
        }

        private void ParsePlugins()
        {
            foreach (var activePluginsKey in Manager.ActivePluginsKeys)
            {
                var plugin = Manager.FindActivePluginByKey(activePluginsKey);
                XmlElement selectedConfigNode = outDocument.CreateElement("config");
                XmlAttribute selectedConfigAttribute = outDocument.CreateAttribute("guid");
                selectedConfigAttribute.Value = plugin.PluginKey.ToString();
                selectedConfigNode.Attributes.Append(selectedConfigAttribute);
                // If the object is not a ConfigurationSet, the config element is still appended,
                // but it has no items.
                var configObject = Manager.GetConfigurationObject(plugin.GetCurrentConfiguration());
                var set = configObject as ConfigurationSet;
                if (set != null)
                {
                    foreach (var o in set.ConfigurationItems)
                    {
                        EnumerateValues(selectedConfigNode, o);
                    }
                }
                if (outDocument.DocumentElement != null)
                {
                    outDocument.DocumentElement.AppendChild(selectedConfigNode);
                }
            }
        }

        /// <summary>
        /// The item is always built first and only then discarded if its name is excluded.
        /// </summary>
        internal void EnumerateValues(XmlElement xmlElement, ConfigurationItem configurationItem)
        {
            XmlElement item = outDocument.CreateElement("item");
            XmlAttribute nameAttribute = outDocument.CreateAttribute("name");
            nameAttribute.Value = configurationItem.Name;
            item.Attributes.Append(nameAttribute);
            if (configurationItem.Value != null)
            {
                // Types are tried in this order; a null Value leaves an item with just its name
                // attribute.
                var configArr = configurationItem.Value as string[];
                var guidList = configurationItem.Value as List<Guid>;
                var dictionaryOfGuid = configurationItem.Value as Dictionary<Guid, bool>;
                if (configArr != null)
                {
                    ParseStringArray(configArr, item);
                }
                else if (guidList != null)
                {
                    ParseGuidArray(guidList, item);
                }
                else if (dictionaryOfGuid != null)
                {
                    ParseGuidDictionary(dictionaryOfGuid, item);
                }
                else
                {
                    // InnerXml parses markup, so the value is encoded first: for example, "a<b"
                    // becomes "a&lt;b" and stays as text. A bool gives "True".
                    item.InnerXml = HttpUtility.HtmlEncode(configurationItem.Value.ToString());
                }
            }
            // These names are compared exactly and case-sensitively.
            if (nameAttribute.Value != "UpdateMark" && nameAttribute.Value != "FailedNewsIds" && nameAttribute.Value != "Feeds")
            {
                xmlElement.AppendChild(item);
            }
        }

        private void ParseGuidDictionary(Dictionary<Guid, bool> dictionaryOfGuid, XmlElement element)
        {
            foreach (var valuePair in dictionaryOfGuid)
            {
                var s1 = outDocument.CreateElement("s");
                var visibleAttribute = outDocument.CreateAttribute("visible");
                s1.Attributes.Append(visibleAttribute);
                // InnerText escapes the text itself, so no encoding is needed here.
                s1.InnerText = valuePair.Key.ToString();
                // bool.ToString gives "True" or "False".
                visibleAttribute.Value = valuePair.Value.ToString();
                element.AppendChild(s1);
            }
        }
        private void ParseGuidArray(IEnumerable<Guid> arrayOfGuid, XmlElement element)
        {
            foreach (Guid o in arrayOfGuid)
            {
                var s1 = outDocument.CreateElement("s");
                s1.InnerText = o.ToString();
                element.AppendChild(s1);
            }
        }

        private void ParseStringArray(string[] stringArray, XmlElement element)
        {
            foreach (var s in stringArray)
            {
                var s1 = outDocument.CreateElement("s");
                s1.InnerText = s;
                element.AppendChild(s1);
            }
        }

        public PluginManager Manager { get; private set; }

        public override string ToString()
        {
            // For example, <configs><config guid="..."><item name="X">1</item></config></configs>.
            return outDocument.InnerXml;
        }
    }
}
