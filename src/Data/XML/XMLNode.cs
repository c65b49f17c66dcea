using System.Collections.Generic;

namespace Data.XML
{
    /// <summary>
    /// Paths are keys joined by '>': element names and attribute keys for nodes, indices for lists,
    /// e.g. "LEVEL_PACKS>0>LEVEL_PACK" or "@NAME". A missing step gives null.
    /// </summary>
    public class XMLNode : Dictionary<string, object>
    {
        public XMLNodeList GetNodeList(string path)
        {
            return GetObject(path) as XMLNodeList;
        }

        public string GetValue(string path)
        {
            return GetObject(path) as string;
        }

        private object GetObject(string path)
        {
            object current = this;
            foreach (string key in path.Split('>'))
            {
                XMLNodeList list = current as XMLNodeList;
                XMLNode node = current as XMLNode;
                if (list != null)
                {
                    int index = int.Parse(key);
                    current = index < list.Count ? list[index] : null;
                }
                else if (node == null || !node.TryGetValue(key, out current))
                {
                    return null;
                }
            }
            return current;
        }
    }
}
