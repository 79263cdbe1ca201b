// Stand-in for DevExpress.Utils (outside assembly): XML helpers used by part 002's persistence.
using System.Collections.Generic;
using System.Xml;
namespace DevExpress.Xml {
	/// <summary>The element nodes under one parent.</summary>
	public class DXXmlNodeCollection : List<XmlNode> {
		public DXXmlNodeCollection() { }
		public DXXmlNodeCollection(XmlNode parent) {
			foreach (XmlNode node in parent.ChildNodes)
				if (node.NodeType == XmlNodeType.Element)
					Add(node);
		}
	}
}
