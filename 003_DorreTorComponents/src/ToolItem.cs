/*
 * Describes one node of a tree of linked items mapped to XML. Its scalar settings are attributes,
 * and child nodes nest recursively as ToolItem elements inside a SubItems element. The Has
 * properties let callers skip empty children, selects and roles without null checks.
 */
using System;

namespace DorreTor.Components
{
	[Serializable]
	public class ToolItem
	{
		private string _text;
		
		/// <summary>
		/// Target defaults to empty and Enabled to true, so XML that omits those attributes yields
		/// an empty target and an enabled item.
		/// </summary>
		private string _target = string.Empty;
		
		private string _selects;

		private string _href;
		
		private string _name;
		
		private bool _enable = true;
		
		private string _roles;

		private ToolItem[] _children;

		[System.Xml.Serialization.XmlAttribute("text")]
		public string Text 
		{ 
			get { return _text; } 
			set { _text = value; } 
		}

		[System.Xml.Serialization.XmlAttribute("href")]
		public string Href 
		{ 
			get { return _href; } 
			set { _href = value; } 
		}
		[System.Xml.Serialization.XmlAttribute("target")]
		public string Target 
		{ 
			get { return _target; } 
			set { _target = value; } 
		}
		[System.Xml.Serialization.XmlAttribute("name")]
		public string Name 
		{ 
			get { return _name; } 
			set { _name = value; } 
		}

		[System.Xml.Serialization.XmlAttribute("selects")]
		public string Selects 
		{ 
			get { return _selects; } 
			set { _selects = value; } 
		}
		
		[System.Xml.Serialization.XmlAttribute("roles")]
		public string Roles 
		{ 
			get { return _roles; } 
			set { _roles = value; } 
		}
		[System.Xml.Serialization.XmlAttribute("enabled")]
		public bool Enabled 
		{
			get { return _enable; } 
			set { _enable = value; } 
		}

		[System.Xml.Serialization.XmlArray("SubItems")]
		public ToolItem[] Children 
		{ 
			get { return _children; } 
			set { _children = value; } 
		}

		public bool HasChildren 
		{ 
			// A present but empty SubItems array counts as having no children.
			get {return (this.Children != null) && (this.Children.Length > 0);} 
		}
		public bool HasSelects 
		{ 
			get { return (this.Selects != null) && (this.Selects.Length > 0);} 
		}
		public bool HasRoles 
		{ 
			// Null and empty roles both make this false.
			get { return (this.Roles != null) && (this.Roles != string.Empty);} 
		}
	}
}
