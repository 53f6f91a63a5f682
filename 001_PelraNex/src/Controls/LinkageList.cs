/*
 * Renders cascading select lists that drill down through a hierarchy supplied by an
 * ILinkageDataSource. The chosen path is held as comma-separated values in a hidden field.
 * RenderContents rebuilds one select per value in that path, plus one for the children of the last
 * value. In the browser a change clears the later selects and rewrites the hidden field. It then
 * makes an ASP.NET callback whose RaiseCallbackEvent turns the child list into a compact string.
 * The client script uses that string to append the next select. Item text and values are read by
 * reflection from DataTextField and DataValueField.
 */
namespace PelraNex.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Collections;
    using System.Reflection;

    /// <summary>
    /// 类：联动下拉列表框
    /// </summary>
    [
    ToolboxBitmap(typeof(PelraNex.Controls.LinkageList), "Resource.Control.bmp"),
    ToolboxData("<{0}:LinkageList runat=server></{0}:LinkageList>"),
    System.ComponentModel.Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))
    ]
    public class LinkageList :
        System.Web.UI.WebControls.WebControl,
        System.Web.UI.ICallbackEventHandler

    {
        /// <summary>
        /// This is not kept in view state, so it has to be assigned on every request.
        /// RenderContents and RaiseCallbackEvent both call it without a null check.
        /// </summary>
        PelraNex.Controls.ILinkageDataSource dataSrc = null;
        /// <summary>
        /// The field is created in OnLoad and stays null before then, which is when GetValue falls
        /// back to DefaultValue.
        /// </summary>
        System.Web.UI.WebControls.HiddenField valueField = null;
        /// <summary>
        /// This holds the callback result between RaiseCallbackEvent, which fills it, and
        /// GetCallbackResult, which returns it.
        /// </summary>
        string html = "";
        /// <summary>
        /// 获取或设置控件的类型
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(""),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public PelraNex.Controls.SelectType ControlType
        {
            get
            {
                Object state = ViewState["ControlType"];
                if (state != null) return (PelraNex.Controls.SelectType)state;
                return PelraNex.Controls.SelectType.DropDownList;
            }
            // Only ListBox changes the output, adding size=4 to each select; any other value
            // renders a plain drop-down.
            set { ViewState["ControlType"] = value; }
        }
        /// <summary>
        /// 获取或设置表单默认值
        /// </summary>
        [
        Category("Data"),
        DefaultValue(""),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public string DefaultValue
        {
            get
            {
                Object state = ViewState["DefaultValue"];
                // This is a comma-separated value path used when the hidden field is empty.
                // GetValue returns it untouched, so it must not end with a comma.
                if (state != null) return (string)state;
                return "";
            }
            set { ViewState["DefaultValue"] = value; }
        }
        /// <summary>
        /// 获取或设置联动数据源
        /// </summary>
        public PelraNex.Controls.ILinkageDataSource DataSource
        {
            get { return dataSrc; }
            set { dataSrc = value; }
        }
        /// <summary>
        /// 获取或设置指定对象的xx属性作为下拉框的显示项
        /// </summary>
        [
        Category("Data"),
        DefaultValue(""),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public string DataTextField
        {
            get
            {
                Object state = ViewState["DataTextField"];
                if (state != null) return (string)state;
                return "";
            }
            set { ViewState["DataTextField"] = value; }
        }
        /// <summary>
        /// 获取或设置指定对象的xx属性作为下拉框的值
        /// </summary>
        [
        Category("Data"),
        DefaultValue(""),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public string DataValueField
        {
            get
            {
                Object state = ViewState["DataValueField"];
                if (state != null) return (string)state;
                return "";
            }
            set { ViewState["DataValueField"] = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            // The hidden field is added as a child control so base.RenderContents writes it after
            // the selects. The client script fills it with the chosen path.
            valueField = new System.Web.UI.WebControls.HiddenField();
            valueField.ID = this.ID + "_valuefield";
            this.Controls.Add(valueField);
        }

        public string GetValue()
        {
            if (valueField == null)
                return this.DefaultValue;
            string v = valueField.Value;
            // An empty posted value means no select was changed, so the configured DefaultValue
            // applies.
            if (string.IsNullOrEmpty(v))
                return DefaultValue;
            v = v.Trim();
            v = v.Replace("\r", "");
            v = v.Replace("\n", "");
            v = v.Replace(" ", "");
            // The client always ends the path with a comma, which this drops. For example, "3,
            // 12,\r\n" trims and strips to "3,12," and is returned as "3,12".
            return v.Substring(0, v.Length -1);
        }

        protected override HtmlTextWriterTag TagKey
        {
       
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        private string GetHtmlText(object data, string value,string selectId)
        {
            IList list = GetSource(data);

            // This attribute is appended right after the id attribute with no space in between.
            string extAttr = this.ControlType == SelectType.ListBox ? "size=4" : "";


            // onchange passes the container's ClientID and this select's id. The script uses the
            // id's last digit to find the next select.
            string text = string.Format("<select id='{1}'{2} onchange=\"" + this.ClientID+ "_sendToServer('{0}','{1}')\">\n", this.ClientID,selectId,extAttr);
            PropertyInfo[] pis = null;
            bool isEmpty = true;
            for (int i = 0; i < list.Count; i++)
            {
                object o = list[i];
                if (pis == null)
                    pis = o.GetType().GetProperties();

                string itemValue = GetPropertyValue(o, GetPropertyInfo(pis, this.DataValueField), this.DataValueField);
                string itemText = GetPropertyValue(o, GetPropertyInfo(pis, this.DataTextField), this.DataTextField);
                // Selection is an exact string match against the value from the path, so it is
                // case- and whitespace-sensitive.
                string selected = itemValue == value ? "selected='selected'" : "";
                text += string.Format("<option value='{0}' {1}>{2}</option>\n", itemValue, selected, itemText);
                isEmpty = false;  
            }
            // An empty list produces no select at all, so a value with no children ends the chain.
            if (!isEmpty)
                return       text += "</select>";
            return "";
        }
        /// <summary>
        /// Builds the callback payload as "text:value" pairs joined by "^", for example
        /// "North:1^South:2". The client splits on those two characters, so item text and values
        /// must not contain them.
        /// </summary>
        private  string GetHtmlText(object data)
        {
            string text = "";
            // A null list yields an empty string, which the client script treats as "nothing to
            // add".
            if (data == null)
                return text;
            IList list = GetSource(data);
            PropertyInfo[] pis = null;
            for (int i = 0; i < list.Count; i++)
            {
                object o = list[i];
                if (text.Length > 0)
                    text += "^";
                if (pis == null)
                    pis = o.GetType().GetProperties();
                string itemValue = GetPropertyValue(o, GetPropertyInfo(pis, this.DataValueField), this.DataValueField);
                string itemText = GetPropertyValue(o, GetPropertyInfo(pis, this.DataTextField), this.DataTextField);
                text += itemText + ":" + itemValue;
            }
            return text;
        }

        /// <summary>
        /// Rebuilds the chain from the current path. For example, the path "1,5" renders List_1
        /// from GetList("1") with 1 selected and List_2 from GetList("5") with 5 selected. It then
        /// renders List_3 from GetChildList("5") with nothing selected.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            string body = "";
            int idx = 1;
            
          
            if (!string.IsNullOrEmpty(GetValue()))
            {
                string[] ids = GetValue().Split(',');
                string lastId = "";
                foreach (string id in ids)
                {
                    object o = DataSource.GetList(id);
                    body += GetHtmlText(o, id, this.ClientID + "_List_" + idx.ToString());
                    idx++;
                    lastId = id;
                }
                // This guards the child lookup when the path ends with an empty segment, for
                // example a DefaultValue with a trailing comma.
                if (!string.IsNullOrEmpty(lastId))
                {
                    object o = DataSource.GetChildList(lastId);
                    body += GetHtmlText(o, "",this.ClientID + "_List_" + idx.ToString());

                }
            }
            // When there is no path, or every list came back empty, only the top-level list from
            // GetList("") is shown.
            if (string.IsNullOrEmpty(body))
            {
                body += GetHtmlText(DataSource.GetList(""), "", this.ClientID + "_List_" + idx.ToString());
            }
            writer.Write(body);
            base.RenderContents(writer);
        }

        /// <summary>
        /// Combined with ClientID, this forms the registration key, so each control instance gets
        /// its own script block.
        /// </summary>
        private  static string script_key = "5BEBA8A2-D18F-4118-9A3D-53B053DC250A";

        /// <summary>
        /// "[m]" becomes the ClientID and "[DoCallback]" becomes the callback call. sendToServer
        /// finds the next select by adding one to the last character of the changed select's id, so
        /// ids must end in a single digit. It scans only indices 0–9. It rebuilds the hidden value
        /// from earlier selects as "v1,v2,", removes later selects, and calls back with flag.
        /// onResponse ignores an empty or 'none' reply.
        /// </summary>
        private static string script = @"
<script type ='text/javascript'> 
var [m]_selectId;
var [m]_parentId;
var [m]_valueId;

function [m]_onResponse(args,context){
   var req = args; 
   var objSelect=document.getElementById([m]_selectId);
   
   req = req.replace(/^\s+|\s+$/g,'');           
   if ( req.length==0 || req=='none')
   {  
       return;
   }  
  
   var objSelect = document.createElement('select');
   objSelect.id= [m]_selectId;      
   objSelect.onchange = function(){ [m]_sendToServer([m]_parentId,this.id)};              
   document.getElementById([m]_parentId).appendChild(objSelect);  
   objSelect.style.visibility='visible';  
   var arr = req.split('^');
   var i;
   for( i=0; i<arr.length;i++)
   {
      var opt = arr[i];
      var optv = opt.split(':');
      objSelect.options.add(new Option(optv[0],optv[1]));     
   }
   
}  

 function [m]_sendToServer(pid,id){
       var flag = document.getElementById(id).value;      
       var val = document.getElementById([m]_valueId);
       var idx = parseInt(id.charAt(id.length-1))+1;  
       var rname = id.substring(0,id.length-1);       
       [m]_selectId = rname+idx.toString(); 
       [m]_parentId = pid;
       val.value = '';
       var i;
       for( i= 0;i< 10 ;i ++)
       {          
          o =document.getElementById( rname + i.toString());
          if ( o!=null)
          {
              if ( i < idx)
                  val.value += o.value+',';
              else
                  o.parentNode.removeChild(o); 
          }
       }  

  [DoCallback];                  
      
 }
</script>";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // 脚本中的函数以控件命名，每个列表注册自己的一份脚本和值字段
            if (this.Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), script_key + this.ClientID) == false)
            {
                string src = script.Replace("[m]", this.ClientID);
                // The client variable flag, which holds the changed select's value, becomes the
                // callback argument. The reply goes to this control's own _onResponse.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), script_key + this.ClientID, src.Replace("[DoCallback]", this.Page.ClientScript.GetCallbackEventReference(this, "flag", this.ClientID + "_onResponse", null)));
            }
            // This runs on every render to tell the script which hidden field to write. It relies
            // on OnLoad having created valueField.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.ClientID, "<script type='text/javascript'>" + this.ClientID + "_valueId='" + valueField.ClientID + "';</script>");
        }
        /// <summary>
        /// Normalises the data source to an IList. A null data source throws at GetType rather than
        /// giving an empty list.
        /// </summary>
        private IList GetSource(object data)
        {
            Type type = data.GetType();
            if (type.GetInterface("IList") != null)
            {
                return (IList)data;
            }
            else if (type.GetInterface("IListSource") != null)
            {
                IListSource source = (IListSource)data;
                // A list source such as a DataSet returns a one-item list whose item properties
                // are its inner tables. The first table is used, and an empty outer list is
                // rejected.
                if (source.ContainsListCollection)
                {
                    IList iList = source.GetList();
                    if (iList.Count == 0)
                        throw new Exception("空的数据源");
                    // 其唯一一项以属性列出各个内部列表（如数据集的各表），取第一个
                    return (IList)((ITypedList)iList).GetItemProperties(new PropertyDescriptor[0])[0].GetValue(iList[0]);
                }
                else
                {
                    return (IList)source.GetList();
                }
            }
            else
            {
                // Arrays and collections implementing IList, or list sources, are the only
                // accepted shapes; anything else throws.
                throw new Exception("不支持该类型数据源(必须实现IList或IListSource接口)");
            }
        }

        /// <summary>
        /// Matches the name case-insensitively and returns null for an empty name or no match.
        /// </summary>
        private PropertyInfo GetPropertyInfo(PropertyInfo[] pis, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (PropertyInfo pi in pis)
            {
                if (pi.Name.ToLower() == name.ToLower())
                {
                    // For "Item" only a string-keyed indexer is accepted, so an int indexer such
                    // as a list's this[int] is skipped.
                    if (name.ToLower() == "item")
                    {
                        if (pi.GetIndexParameters().Length > 0 && pi.GetIndexParameters()[0].ParameterType == typeof(string))
                            return pi;
                    }
                    else
                    {
                        return pi;
                    }

                }
                    
            }
            return null;
        }

        /// <summary>
        /// A field name that is not a property is read through the object's string indexer. For
        /// example, a DataRowView with DataTextField "Name" is read as row["Name"].
        /// </summary>
        private string GetPropertyValue(object o,PropertyInfo pro,string fieldName)
        {
            if (pro != null)
            {
                return pro.GetValue(o, null).ToString();
            }
            else
            {
                pro = GetPropertyInfo(o.GetType().GetProperties(), "Item");

                if (pro != null)
                {
                    try
                    {
                        return  pro.GetValue(o, new object[] { fieldName }).ToString();
                    }
                    catch
                    {
                        // Any failure inside the indexer, such as an unknown column, is rethrown
                        // with the field name.
                        throw new Exception(@"无法获取索引"" " + fieldName+ @"""的值");
                    }
                }
                else
                {
                    throw new Exception(@"无法获取属性 """ + fieldName+ @"""的值");
                }
            }
        }

        #region ICallbackEventHandler 成员

        public string GetCallbackResult()
        {
           return html;
        }

        /// <summary>
        /// eventArgument is the value of the select that changed, taken from the client flag
        /// variable. Its children become the html that GetCallbackResult returns.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            MContext context = MContext.Current;
            string id = context.QueryString["flag"];
            object data = DataSource.GetChildList(eventArgument);
            html = GetHtmlText(data );
        }


        #endregion
    }
}
