using System.Xml;

namespace Data.XML
{
    /// <summary>
    /// Turns XML text into XMLNodes: "@name" keys hold attributes, an element name holds the
    /// XMLNodeList of that name's child elements. The result is the document node.
    /// </summary>
    public class XMLParser
    {
        public XMLNode Parse(string content)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(content);
            return ToNode(document);
        }

        private static XMLNode ToNode(XmlNode source)
        {
            XMLNode node = new XMLNode();
            if (source.Attributes != null)
            {
                foreach (XmlAttribute attribute in source.Attributes)
                {
                    node["@" + attribute.Name] = attribute.Value;
                }
            }
            foreach (XmlNode child in source.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                object list;
                if (!node.TryGetValue(child.Name, out list))
                {
                    node[child.Name] = list = new XMLNodeList();
                }
                ((XMLNodeList)list).Add(ToNode(child));
            }
            return node;
        }
    }
}
