using System.Collections.Generic;

namespace Data.XML
{
    /// <summary>
    /// Child elements of one name, in document order; items are XMLNodes.
    /// </summary>
    public class XMLNodeList : List<object>
    {
    }
}
