/*
 * Holds a role's id, name and description, plus a CustomPropertys object built from a string in
 * the four-argument constructor, and exposes the first three as an object array through
 * IDataSourceItem.
 */
namespace PelraNex.Security
{
	/// <summary>
	/// Summary description for Role.
	/// </summary>
	public class Role : PelraNex.Controls.IDataSourceItem
	{
		public Role()
        {
			custom = new CustomPropertys();
		}

		public Role( int id,string name,string des,string cs )
		{
			roleId = id;
			roleName = name;
			description = des;			
			custom = new CustomPropertys(cs);
		}

		private int roleId;

		public int RoleId 
		{
			get
			{
				return roleId;
			}
			set
			{
				roleId = value;
			}
		}

		private string roleName;

		public string RoleName
		{
			get
			{
				return roleName;
			}
			set
			{
				roleName = value;
			}
		}

		private string description;

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		private CustomPropertys custom;

		public CustomPropertys Propertys
		{
			get
			{
				return custom;
			}			
		}

		#region IDataSourceItem Members

		/// <summary>
		/// Builds a new array on each read, in the order id, name, description; the custom
		/// properties are left out.
		/// </summary>
		public object[] ItemArray
		{
			get
			{				
				return new object[]{RoleId,RoleName,Description};
			}			
		}

		#endregion
	}
}
