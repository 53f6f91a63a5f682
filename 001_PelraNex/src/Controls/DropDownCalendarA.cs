/*
 * Renders a date editor made of year, month and day text boxes and a button that opens a month
 * grid in the browser. All calendar behaviour runs in one script block registered per page. Its
 * functions take the control ID and find elements by ids built from it (_yeartext, _monthtext,
 * _daytext, _date, _year, _month, _day0 to _day41), so RenderContents must emit exactly those ids.
 * The grid cells are rendered empty and are filled client-side whenever the popup opens or the
 * month changes. On postback, OnLoad reads the three text boxes back into Value, which is kept in
 * ViewState.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing;

namespace PelraNex.Controls
{
    /// <summary>
    /// 下拉日历控件，主要用作日期编辑控件(作用等同于select或combobox)优点是可控制日历编辑框的形式(如字体、背景、颜色、宽度、高度等)
    /// 优点：日历控件可换肤。而且是基于Client端功能的，通过js来完成的；在所有浏览器端，下拉式日历无性能差别。
    /// </summary>
    [ToolboxData("<{0}:DropDownCalendar runat=server></{0}:DropDownCalendar>"),ToolboxBitmap(typeof(DropDownCalendar), "Resource.Control.bmp")]
    public class DropDownCalendarA : WebControl
    {
       
        /// <summary>
        /// This is the registration key for the script. OnLoad pairs it with the page type, so all
        /// calendars on a page share one copy.
        /// </summary>
        private string key="dropdowncalendar_script";
        /// <summary>
        /// Every function takes the control ID as its prefix. daysInMonth takes a zero-based month
        /// and adds a day to February when the year is divisible by 4. display puts day 1 in the
        /// cell whose index is its weekday (0 is Sunday). It fills the earlier cells with the
        /// previous month's last days and the later cells up to 41 with the next month's first
        /// days, both in grey. For example, a month starting on Wednesday after a 30-day month
        /// shows 28, 29 and 30 in cells 0 to 2.
        /// </summary>
        private string script = @"
<script language =javascript>
function showCalendar(calendar) 
{    
    var odate = document.getElementById(calendar+'_date'); 
    if ( odate.style.visibility=='hidden' ){
        var y = document.getElementById(calendar+'_yeartext').value;     
        var m = document.getElementById(calendar+'_monthtext').value;
        display( calendar,y,m);  
        odate.style.visibility='visible';
        odate.style.display = 'block'; 
    }else{
        odate.style.visibility='hidden';
        odate.style.display = 'none'; 
    }
}

function changemonth(calendar,par)
{   
    var omonth = document.getElementById(calendar+'_month');
    var oyear = document.getElementById(calendar+'_year'); 
    var m = omonth.innerText;
    var y = oyear.innerText;
    m = parseInt(m)+par;     
    if(parseInt(m)>12){ 
      m = 1; 
      y = parseInt(y)+1;
    } else  if(parseInt(m)< 1) {
      m = 12; 
      y = parseInt(y)-1;
    }   
    display(calendar, y,m);
}

function daysInMonth(month,year) 
{
    var ds=new Array(31,28,31,30,31,30,31,31,30,31,30,31);
    var n=ds[month];
    if(month==1&&year%4==0) ++n;
    return n;
}

function display(calendar,year,month)
{     
    var omonth = document.getElementById(calendar+'_month');
    var oyear = document.getElementById(calendar+'_year');   
    oyear.innerText = year;
    omonth.innerText = month;         
    var startPage=new Date(year,month-1,1).getDay();   
    var days=daysInMonth(month-1,year);      
    var pm = month-1,py = year; 
    if ( pm == 0 ){
      pm = 12;
      py = year-1;
    }     
    var pd=daysInMonth(pm-1,py); 
    var day = calendar + '_day';     
    for(var i=0;i< startPage;i++){
       var td = document.getElementById(day+i);
       var d = pd-startPage+i+1;
       td.innerHTML='<font color = #808080>'+d+'</font>';        
       td.title=d+'日';     
    }
    for(var i= startPage+days; i< 42;i++){       
        var td = document.getElementById(day+i);  
        var d = i-startPage-days+1;     
        td.innerHTML='<font color = #808080>'+d+'</font>';   
        td.title=d+'日';                 
    }
    for(var i=1;i<=days;i++){    
        var td = document.getElementById( day +(startPage+i-1));
        td.innerText=i;       
        td.title=year+'年'+ month+'月'+i+'日';          
    }  
}

function validate(calendar)
{
    var oyear = document.getElementById(calendar+'_yeartext'); 
    var omonth = document.getElementById(calendar+'_monthtext');
    var oday = document.getElementById(calendar+'_daytext');
    var y = oyear.value;
    var m = omonth.value;
    var d = oday.value;
    var today = new Date();
    if ( isNaN(y)||y > 9999 || y< 1000){
        y = today.getFullYear();
        oyear.value = y;
    }    
    if ( isNaN(m)|| m > 12 || m< 1){
        m = today.getMonth() + 1;
        omonth.value = m;
    }
    if ( isNaN(d) || d < 1 || d > daysInMonth(m-1,y)){
        d = 10;
        oday.value = d;
    }
}

function setvalue(calendar,index)
{
    var y = document.getElementById(calendar+'_year').innerText;
    var m = document.getElementById(calendar+'_month').innerText;
    var d = document.getElementById(calendar+'_day'+index).innerText; 
    if ( parseInt(d) - 2 > index ) {
        m = parseInt(m)-1;
        if ( m == 0){
           m = 12;
           y = parseInt(y) - 1;
        }
    }else if (parseInt(d)+26<index ){
        m=parseInt(m)+1;
        if ( m == 13){
           m = 1;
           y = parseInt(y) + 1;
       }
    } 
    document.getElementById(calendar+'_yeartext').value = y;
    document.getElementById(calendar+'_monthtext').value = m;
    document.getElementById(calendar+'_daytext').value = d;
    showCalendar(calendar);  
}
</script>";

        /// <summary>
        /// This runs on every request, so the script is registered before rendering. On postback it
        /// turns the posted text boxes into Value before later page code reads it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.Page != null)
            {
                ClientScriptManager cs = this.Page.ClientScript;
                Type t = this.Page.GetType();
                // The block is keyed by the page type, not this control's type, so one block
                // serves every calendar on the page.
                if (!cs.IsClientScriptBlockRegistered(t, key))
                {
                    cs.RegisterClientScriptBlock(t, key, script, false);
                }

                if (this.Page.IsPostBack)
                {
                    // Form fields are looked up as this.ID plus a suffix. This matches the name
                    // attributes RenderInput writes, so the posted names must equal these keys.
                    string year = this.Page.Request.Form[this.ID + "_yeartext"];
                    string month = this.Page.Request.Form[this.ID + "_monthtext"];
                    string day = this.Page.Request.Form[this.ID + "_daytext"];
                    try
                    {
                        // The posted values are joined into text such as 2024-03-05 and parsed. If
                        // parsing fails, for example when a field is missing or 2024-2-30 is
                        // posted, Value becomes today rather than keeping its earlier value.
                        Value = DateTime.Parse(year + "-" + month + "-" + day);
                    }catch{
                        Value = DateTime.Today;
                    }
                }
            }
        }

      

        /// <summary>
        /// These styles are plain fields, not ViewState entries. They are set up on each request
        /// from markup or code and used only while rendering.
        /// </summary>
        private TableItemStyle titleStyle = new TableItemStyle();
        private TableItemStyle dayStyle = new TableItemStyle();
        private TableItemStyle nextprevStyle = new TableItemStyle();
        private TableItemStyle dayHeaderStyle = new TableItemStyle();
        private TableItemStyle weekendDayStyle = new TableItemStyle();
        private TableItemStyle dateStyle = new TableItemStyle();
        private Style buttonStyle = new Style();

        /// <summary>
        /// Calendar弹出框形状修饰
        /// </summary>
        [ Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle TitleStyle
        {
            get { return titleStyle; }
        }

        /// <summary>
        /// Calendar
        /// </summary>
        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DayStyle
        {
            get { return dayStyle; }
        }

        /// <summary>
        /// 年月控制
        /// </summary>
        [ Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle NextPrevStyle
        {
            get { return nextprevStyle; }
        }

        /// <summary>
        /// 星期风格
        /// </summary>
        [ Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DayHeaderStyle
        {
            get { return dayHeaderStyle; }
        }

        /// <summary>
        /// 周末风格
        /// </summary>
        [ Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle WeekendDayStyle
        {
            get { return weekendDayStyle; }
        }

        /// <summary>
        /// 时间输入框整体风格，其中宽度、高度、边框类型决定calendar的整体布局
        /// </summary>
        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DateStyle
        {
            get { return dateStyle; }
        }

        /// <summary>
        /// 按钮
        /// </summary>
        [ Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public Style ButtonStyle
        {
            get { return buttonStyle; }
        }

        /// <summary>
        /// 日历值
        /// </summary>
        [Category("Behavior"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public DateTime Value
        {
            // Returns today when nothing has been set or posted.
            get
            {
                object o = ViewState["Value"];
                if ( o != null)return (DateTime)o;
                return DateTime.Today;
            }
            set
            {
                 ViewState["Value"] = value;
            }
        }

        /// <summary>
        /// Writes one label cell that takes 10% of the row. With three inputs at 16%, three
        /// separators at 10% and the button cell at 20%, the row adds up to 98%.
        /// </summary>
        private void RenderSeparator(HtmlTextWriter writer,string s)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "10%");
            writer.AddAttribute(HtmlTextWriterAttribute.Align , "center");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write(s);
            writer.RenderEndTag();//td
        }
        private void RenderInput(HtmlTextWriter writer,string id,string value)
        {
              // Values of one character are padded to two, so month 3 shows as 03 while year 2024
              // is unchanged. The padded text still parses in OnLoad.
              string d = value.Length == 1 ? "0"+value : value;
              writer.AddAttribute(HtmlTextWriterAttribute.Width,"16%");
              writer.RenderBeginTag(HtmlTextWriterTag.Td);
              writer.AddAttribute(HtmlTextWriterAttribute.Id, id);
              // The name equals the id so the posted field matches the key OnLoad reads.
              writer.AddAttribute(HtmlTextWriterAttribute.Name, id);
              writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");
              writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth, "0");
              writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "transparent");
              writer.AddAttribute (HtmlTextWriterAttribute.Type ,"text");
              writer.AddAttribute(HtmlTextWriterAttribute.Value,d);
              // On change, the script's validate resets a non-numeric year or one outside 1000 to
              // 9999 to the current year. It sets a bad month to the current month and a day
              // outside the month to 10.
              writer.AddAttribute (HtmlTextWriterAttribute.Onchange ,"validate('"+this.ID+"')");
              writer.AddStyleAttribute (HtmlTextWriterStyle.TextAlign ,"center");
              writer.AddStyleAttribute (HtmlTextWriterStyle.Width ,"100%");
              writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
              writer.RenderBeginTag(HtmlTextWriterTag.Input );
              writer.RenderEndTag();
              writer.RenderEndTag();//td
        }
 
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // These attributes attach to the next tag begun, which is the input table.
            AddAttributesToRender(writer); 

            // Without an explicit border, the input table gets a 2px inset frame.
            if (BorderStyle == BorderStyle.None)
                writer.AddStyleAttribute("border", "2px inset");

            if (Width == Unit.Empty)
                 writer.AddAttribute(HtmlTextWriterAttribute.Width, "1px");
                                           
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            RenderInput(writer, this.ID + "_yeartext", Value.Year.ToString());
            RenderSeparator(writer, "年");
            RenderInput(writer, this.ID + "_monthtext", Value.Month.ToString());
            RenderSeparator(writer, "月");
            RenderInput(writer, this.ID + "_daytext", Value.Day.ToString());
            RenderSeparator(writer, "日");

            writer.AddAttribute(HtmlTextWriterAttribute.Width , "20%" );
            writer.AddAttribute(HtmlTextWriterAttribute.Align ,"right" );
            writer.RenderBeginTag (HtmlTextWriterTag .Td );
            ButtonStyle.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_button");
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
            // The button toggles the popup. When the popup is hidden, showCalendar loads the year
            // and month typed in the text boxes and opens it; otherwise it closes it.
            writer.AddAttribute (HtmlTextWriterAttribute.Onclick ,"showCalendar('"+this.ID+"')");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"18px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();

            writer.RenderEndTag();//td
            writer.RenderEndTag();//tr
            writer.RenderEndTag();// table

            // In the designer only the input row is drawn; the popup and its grid are skipped.
            if (DesignMode) return;

            DateStyle.AddAttributesToRender(writer);
            // When DateStyle sets neither, the popup is 200px wide with a 1px outset border.
            if (DateStyle.Width == Unit.Empty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "200px");

            if (DateStyle.BorderStyle == BorderStyle.None)
                writer.AddStyleAttribute("border", "1px outset");

            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_date");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            // The popup starts with display none and visibility hidden. showCalendar tests
            // visibility for 'hidden', so this initial state makes the first click open the popup.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Visibility, "hidden");
            
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%" );
            writer.AddAttribute(HtmlTextWriterAttribute.Height ,"100%" ); 
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding ,"0") ;
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing ,"0" );
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0" );
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            TitleStyle.AddAttributesToRender (writer);
            // The title cell spans the seven weekday columns. It holds a nested table with the
            // previous link, the year and month, and the next link.
            writer.AddAttribute(HtmlTextWriterAttribute.Colspan , "7" );
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding , "0" );
            writer.AddAttribute(HtmlTextWriterAttribute.Width , "100%" );
            writer.AddAttribute(HtmlTextWriterAttribute.Border , "0" );
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            NextPrevStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddAttribute(HtmlTextWriterAttribute.Title, "转到上一个月");
            // changemonth adds -1 or 1 to the shown month and carries the year over. Stepping
            // forward from 12 shows month 1 of the next year, and stepping back from 1 shows month
            // 12 of the previous year.
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "changemonth('" + this.ID + "',-1)");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write("<");
            writer.RenderEndTag();
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Align , "center" );
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "70%" );
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // The year and month spans are rendered empty. display writes them, and changemonth
            // and setvalue read them back as the month being viewed.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_year");
            writer.RenderBeginTag (HtmlTextWriterTag.Span );
            writer.RenderEndTag() ;
            writer.Write("年") ;
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "_month");
            writer.RenderBeginTag (HtmlTextWriterTag.Span ) ;
            writer.RenderEndTag();
            writer.Write("月") ;
            writer.RenderEndTag();//td

            NextPrevStyle.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Align ,"right") ;
            writer.RenderBeginTag(HtmlTextWriterTag.Td) ;
            writer.AddAttribute(HtmlTextWriterAttribute.Title, "转到下一个月");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "changemonth('" + this.ID + "',1)");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write(">");
            writer.RenderEndTag();
            writer.RenderEndTag();

            writer.RenderEndTag();//tr
            writer.RenderEndTag();//table
            writer.RenderEndTag();//td

            writer.RenderEndTag();//tr
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            // Sunday comes first, which matches the weekday numbering the script uses to place day
            // 1.
            string[] days = new string[7]{"星期日","星期一","星期二","星期三","星期四","星期五","星期六"};
            foreach (string h in days )
            {
                DayHeaderStyle.AddAttributesToRender(writer);
                writer.AddAttribute(HtmlTextWriterAttribute.Scope, "col");
                if (DayHeaderStyle.HorizontalAlign == HorizontalAlign.NotSet)
                    writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");

                // The full name goes into abbr, and Substring(2) keeps only the last character as
                // the heading, so 星期一 shows as 一.
                writer.AddAttribute(HtmlTextWriterAttribute.Abbr , h );
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                writer.Write(h.Substring(2));
                writer.RenderEndTag();
            }

            writer.RenderEndTag();
            writer.WriteLine("<!--endPage:header-->");

            // index runs from 0 to 41 across the 6 by 7 grid. This produces the ids _day0 to _day41
            // that the script fills and reads.
            int index = 0;
            //按月份以星期来布局
            for (int r = 0; r < 6; r++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int s = 0; s < 7; s++, index++)
                {
                    // Columns 0 and 6 are Sunday and Saturday, so they get WeekendDayStyle. The
                    // alignment fallback below still checks DayStyle for every cell.
                    if (s == 0 || s == 6)
                        WeekendDayStyle.AddAttributesToRender(writer);
                    else
                        DayStyle.AddAttributesToRender(writer);

                    if (DayStyle.HorizontalAlign == HorizontalAlign.NotSet)
                        writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
                    writer.AddAttribute(HtmlTextWriterAttribute.Width , "14%"); 
                    // The suffix is the running index 0 to 41, which is the cell number display
                    // fills and setvalue reads.
                    writer.AddAttribute(HtmlTextWriterAttribute.Id , this.ID+"_day"+ index);
                    // setvalue works out the clicked cell's month from its day and index. A
                    // leading grey cell has day - 2 > index and belongs to the previous month; a
                    // trailing one has day + 26 < index and belongs to the next month. For
                    // example, index 2 showing 30 gives 28 > 2, so it is the previous month; index
                    // 35 showing 5 gives 31 < 35, so it is the next month. setvalue then fills the
                    // text boxes and closes the popup.
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick,"setvalue('"+this.ID+"',"+index+")");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);

                    // The cell is left empty; display fills it when the popup opens.
                    writer.RenderEndTag();// Td
                }

                writer.RenderEndTag();//Tr
            }

            writer.RenderEndTag();//Table
            writer.RenderEndTag();//Div
        }
    }

}
