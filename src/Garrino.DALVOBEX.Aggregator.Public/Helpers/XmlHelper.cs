using System;
using System.Collections.Generic;
using System.Xml;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers
{
    /// <summary>
    /// Хелпер для работы с XML
    /// </summary>
    public static class XmlHelper
    {
        #region Extract content from xml
        /// <summary>
        /// Извлечение xml ноды из внешнего xml'я
        /// </summary>
        /// <param name="xmlContent">xml content</param>
        /// <param name="elementName">имя ноды</param>
        /// <param name="readWholeNode">считывать ноду с ее начала</param>
        /// <returns></returns>
        public static IEnumerable<string> Read(string xmlContent, string elementName, bool readWholeNode = false)
        {
            // XmlResolver is cleared so that external entities and DTDs in the input are never
            // fetched.
            using (var sr = new System.IO.StringReader(xmlContent))
            {
                using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                {
                    // The reader is placed on the root element, and the first Read() moves past
                    // it, so the root itself is never matched. Only descendants are.
                    reader.MoveToContent();

                    bool atNextNode = false;
                    while (atNextNode || reader.Read())
                    {
                        atNextNode = false;
                        // Element names are matched on local name, ignoring namespace prefix and
                        // case.
                        if (reader.NodeType != XmlNodeType.Element ||
                                string.Compare(reader.LocalName, elementName, StringComparison.InvariantCultureIgnoreCase) != 0)
                        {
                            continue;
                        }

                        // ReadOuterXml moves the reader to the node after the element it returns.
                        // The inner loop therefore keeps yielding consecutive siblings that share
                        // the name in any case; whitespace between them is skipped.
                        if (readWholeNode)
                        {
                            while (string.Compare(reader.LocalName, elementName, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                yield return reader.ReadOuterXml();
                                reader.MoveToContent();
                            }

                            // Only the first run of matching siblings is returned in whole-node
                            // mode. Later matches elsewhere in the document are not read.
                            yield break;
                        }
                        else
                        {
                            // ReadInnerXml also moves the reader past the element's end tag, onto
                            // the next node, which the loop then takes without another Read() call.
                            string innerXml = reader.ReadInnerXml();
                            atNextNode = true;

                            if (innerXml != null)
                            {
                                yield return innerXml;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Извлекает первую ноду из внешнего xml'я по имени
        /// </summary>
        /// <param name="xmlContent">xml content</param>
        /// <param name="elementName">имя ноды</param>
        /// <param name="readWholeNode">считывать ноду с ее начала</param>
        /// <returns></returns>
        public static string ReadFirstNodeByName(string xmlContent, string elementName, bool readWholeNode = false)
        {
            // Returning from inside the foreach disposes the iterator, which closes both readers.
            foreach (string str in Read(xmlContent, elementName, readWholeNode))
            {
                return str;
            }

            // An empty string, not null, means no element matched.
            return string.Empty;
        }

        /// <summary>
        /// Извлекает контент ( значение) указанной ноды
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        public static string GetValue(string xmlContent, string elementName)
        {
            using (var sr = new System.IO.StringReader(xmlContent))
            {
                using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                {
                    reader.MoveToContent();

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && string.Compare(reader.LocalName, elementName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            // ReadElementContentAsString throws if the element contains child
                            // elements. Only text-only elements give a value here.
                            string value = reader.ReadElementContentAsString();

                            if (value != null)
                            {
                                return value;
                            }
                        }
                    }
                }
            }

            // The result is null when no element matched.
            return null;
        }

        /// <summary>
        /// Unlike Read, this includes the root element. It returns the inner XML of the first
        /// element in the given fragment.
        /// </summary>
        public static string GetValueOfThisNode(string node)
        {
            using (var sr = new System.IO.StringReader(node))
            {
                using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                {
                    reader.MoveToContent();

                    return reader.ReadInnerXml();
                }
            }
        }


        /// <summary>
        /// Извлекает значение атрибута указанной ноды
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <param name="nodeName"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static string GetAttributeValue(string xmlContent, string nodeName, string attributeName)
        {
            string returnValue = null;

            using (var sr = new System.IO.StringReader(xmlContent))
            {
                using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                {
                    reader.MoveToContent();

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && string.Compare(reader.LocalName, nodeName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            // Every matching element overwrites the result, so the last match in
                            // document order wins. GetAttribute gives null when the attribute is
                            // absent.
                            returnValue = reader.GetAttribute(attributeName);
                        }
                    }
                }
            }

            // The result is null when no element matched or the last match lacks the attribute.
            return returnValue;
        }

        #endregion
    }
}
