/*
 * Root wrapper whose items serialize as a ToolItems XML array of ToolItem nodes.
 */
using System;

namespace DorreTor.Components
{
	[Serializable]
	public class ToolItemCollection
	{
		private ToolItem[] _toolItems;

		[System.Xml.Serialization.XmlArray("ToolItems")]
		public ToolItem[] ToolItems 
		{ 
			get { return _toolItems; } 
			set { _toolItems = value; } 
		}
	}
}
