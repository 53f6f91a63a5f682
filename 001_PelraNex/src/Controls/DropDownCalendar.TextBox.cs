/*
 * Turns the ASP.NET TextBox into a date field that opens a month grid when it gets focus. Render
 * writes the textbox, then a hidden, absolutely positioned div. The div holds a title row with
 * previous and next links, a weekday header, and a 6×7 grid of cells. Their ids are the client id
 * plus _date, _year, _month and _day0 to _day41. The script registered in OnPreRender finds these
 * cells by id, fills and shows the grid, and writes the picked day back as year-month-day. On
 * postback OnInit reads the posted text into Value, while Hour, Minute and Second are kept in view
 * state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using PelraNex;
using PelraNex.Html;
using System.Web.UI.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// The toolbox bitmap is looked up as an embedded resource relative to this type.
    /// </summary>
    [ToolboxData("<{0}:DropDownCalendar runat=server></{0}:DropDownCalendar>")]
    [ToolboxBitmap(typeof(DropDownCalendar), "Resource.Control.bmp")]
    public class DropDownCalendar : System.Web.UI.WebControls.TextBox
    {
        /// <summary>
        /// Used with the page type as the registration key, so the script block is written once per
        /// page however many calendars the page holds.
        /// </summary>
        private string key = "dropdowncalendar_script";
        /// <summary>
        /// showCalendar places the popup under the textbox by adding up offsets along the
        /// offsetParent chain. It then draws the month read from the first two dash-separated parts
        /// of the textbox value. display fills the 42 cells in three steps: grey trailing days of
        /// the previous month, then grey leading days of the next month, then the month's own days
        /// from the cell at getDay of the 1st. It passes month-1 because daysInMonth takes a
        /// zero-based month. The global hidden flag is 1 while the pointer is over the popup, which
        /// keeps the textbox blur from closing it.
        /// </summary>
        private string script = @"
<script language =javascript>
var hidden=0;
function getTop(e){
    var offset=e.offsetTop;
    if(e.offsetParent!=null) offset+=getTop(e.offsetParent);
    return offset;
}

function getLeft(e){
    var offset=e.offsetLeft;
    if(e.offsetParent!=null) offset+=getLeft(e.offsetParent);
    return offset;
}
function hiddenCalendar(calendar) 
{    
    var odate = document.getElementById(calendar.id+'_date');    
    odate.style.visibility='hidden';
    odate.style.display = 'none';   
}

function showCalendar(calendar) 
{    
     var odate = document.getElementById(calendar.id+'_date'); 
    if ( odate.style.visibility=='hidden' ){
        odate.style.left =getLeft(calendar);       
        odate.style.top = calendar.offsetHeight+getTop(calendar);       
        var arr=calendar.value.split('-'); 
        display( calendar,arr[0],arr[1]);  
        odate.style.visibility='visible';
        odate.style.display = 'block'; 
    }
}

function changemonth(calendar,par)
{   
    var omonth = document.getElementById(calendar.id+'_month');
    var oyear = document.getElementById(calendar.id+'_year'); 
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
   var omonth = document.getElementById(calendar.id+'_month');
    var oyear = document.getElementById(calendar.id+'_year');   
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
    var day = calendar.id + '_day';     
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


function setvalue(calendar,index)
{
    var y = document.getElementById(calendar.id+'_year').innerText;
    var m = document.getElementById(calendar.id+'_month').innerText;
    var d = document.getElementById(calendar.id+'_day'+index).innerText;    
   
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
    calendar.value=y+'-'+m+'-'+d;   
     hiddenCalendar(calendar);
}
</script>";
        /// <summary>
        /// Every style object is created once and exposed through a get-only property, so markup
        /// sets its members as an inner element rather than replacing it.
        /// </summary>
        private TableItemStyle titleStyle = new TableItemStyle();

        /// <summary>
        /// Applied to the title cell that spans all seven grid columns.
        /// </summary>
        [Category("Styles")]
        [PersistenceMode(PersistenceMode.InnerProperty)]        
		public TableItemStyle TitleStyle
		{
			get {	return titleStyle;}			
		}

        private TableItemStyle dayStyle = new TableItemStyle();



        /// <summary>
        /// Applied to the day cells in columns 1 to 5. Its HorizontalAlign also decides the default
        /// centring of every day cell, weekend cells included.
        /// </summary>
        [Category("Styles")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle DayStyle
        {
            get { return dayStyle; }
        }

        private TableItemStyle nextprevStyle = new TableItemStyle();

        /// <summary>
        /// Applied to both cells that hold the previous and next month links.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Styles")]
        public TableItemStyle NextPrevStyle
        {
            get { return nextprevStyle; }
        }

        private TableItemStyle dayHeaderStyle = new TableItemStyle();
        /// <summary>
        /// Applied to each of the seven weekday header cells, which are centred when it sets no
        /// alignment.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Styles")]
        public TableItemStyle DayHeaderStyle
        {
            get { return dayHeaderStyle; }
        }
        private TableItemStyle weekendDayStyle = new TableItemStyle();
        /// <summary>
        /// Applied instead of DayStyle to grid columns 0 and 6, the Sunday and Saturday columns.
        /// </summary>
        [Category("Styles")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle WeekendDayStyle
        {
            get { return weekendDayStyle; }
        }
        private TableItemStyle dateStyle = new TableItemStyle();

        /// <summary>
        /// Applied to the popup div. A width of 200px and a 1px outset border are added when the
        /// style leaves these unset.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Styles")]
        public TableItemStyle DateStyle
        {
            get { return dateStyle; }
        }

        /// <summary>
        /// On postback the raw posted value is read from the form by ClientID and parsed. A missing
        /// or unparsable value falls back to today. Going through the Value setter also overwrites
        /// Hour, Minute and Second; a plain yyyy-MM-dd string parses to midnight, so all three
        /// become 0.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null)
            {

                if (Page.IsPostBack)
                {
                    string result = Page.Request.Form[this.ClientID];
                    try
                    {
                        Value = DateTime.Parse(result);
                    }
                    catch
                    {
                        Value = DateTime.Today;
                    }
                }
                else
                {
                    // On first load the box shows today's date. The time fields are left unset, so
                    // they read the current clock.
                    Text = DateTime.Today.ToString("yyyy-MM-dd");
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
            {
                ClientScriptManager cs = Page.ClientScript;
                Type csType = Page.GetType();
                // The check and the key keep a second calendar on the same page from registering
                // the script again.
                if (!cs.IsClientScriptBlockRegistered(csType, key))
                {
                    cs.RegisterClientScriptBlock(csType, key, script);
                }
            }
        }

        /// <summary>
        /// The getter appends " Hour:Minute:Second" to Text without zero padding and passes the
        /// result to Utils.ToDateTime, with DateTime.Now as its second argument. For example, Hour
        /// 9, Minute 5 and Second 7 append " 9:5:7". The setter splits the value: the date goes to
        /// Text and the time parts go to view state.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        [Category("Behavior")]
        [DefaultValue("")]
        public DateTime Value
        {
            get
            {
                return Utils.ToDateTime(Text + " " + Hour + ":" + Minute + ":" + Second, DateTime.Now);
            }
            set
            {
                Text = value.ToString("yyyy-MM-dd");
                Hour = value.Hour;
                Second = value.Second;
                Minute = value.Minute;
            }
        }
        /// <summary>
        /// Kept in view state so it survives postbacks. While unset it returns the current hour,
        /// and Minute and Second follow the same pattern with their own keys.
        /// </summary>
        public int Hour
        {
            get
            {
                object d = ViewState["Hour"];

                if (d != null)
                {
                    return (int)d;
                }
                return DateTime.Now.Hour;

            }
            set
            {
                ViewState["Hour"] = value;
            }
        }

        public int Second
        {
            get
            {
                object d = ViewState["Second"];

                if (d != null)
                {
                    return (int)d;
                }
                return DateTime.Now.Second;

            }
            set
            {
                ViewState["Second"] = value;
            }
        }
        public int Minute
        {
            get
            {
                object d = ViewState["Minute"];

                if (d != null)
                {
                    return (int)d;
                }
                return DateTime.Now.Minute;

            }
            set
            {
                ViewState["Minute"] = value;
            }
        }
        /// <summary>
        /// Added before the base attributes so they land on the input tag. Blur closes the popup
        /// only while hidden is 0, so a click inside the grid is not lost when the textbox loses
        /// focus.
        /// </summary>
        protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
        {
            writer.AddAttribute("onfocus", "showCalendar(this)");
            writer.AddAttribute("onblur", "if ( hidden==0) hiddenCalendar(this)");
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// The base input is written first and the popup div follows as its sibling; design mode
        /// shows only the textbox. Attributes queued on the writer attach to the next
        /// RenderBeginTag, which is why each tag's attributes are added just before it.
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            base.Render(writer);
            if (DesignMode)
            {
                return;
            }
            DateStyle.AddAttributesToRender(writer);
            if (DateStyle.Width == Unit.Empty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "200px");
            }
            if (DateStyle.BorderStyle== BorderStyle.NotSet)
            {
                writer.AddStyleAttribute("border", "1px outset");
            }
            writer.AddStyleAttribute("background-color", "#ffffff");
            // showCalendar and hiddenCalendar look the popup up by this id.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "_date");
            writer.AddAttribute("onmouseover", "hidden=1");
            writer.AddAttribute("onmouseout", "hidden=0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            // The popup starts both undisplayed and hidden. showCalendar acts only while
            // visibility is 'hidden', so a second focus does not redraw an open popup.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.AddStyleAttribute(HtmlTextWriterStyle.ZIndex, "1001");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Visibility, "hidden");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            //title
            TitleStyle.AddAttributesToRender(writer);
            // Spans the seven day columns of the grid below.
            writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "7");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            //两端的table
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            // A nested table lays out the previous link, the year and month title, and the next
            // link across one row.
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            NextPrevStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddAttribute(HtmlTextWriterAttribute.Title, "转到上一个月");
            // Passes the textbox element and -1. changemonth wraps month 0 to 12 of the year
            // before and month 13 to 1 of the year after, then redraws.
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "changemonth(document.getElementById('" + this.ClientID + "'),-1)");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write("<");
            writer.RenderEndTag();
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "70%");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // Empty spans: display fills them through innerText, and changemonth and setvalue read
            // the current year and month back from them.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "_year");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.RenderEndTag();
            writer.Write("年");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "_month");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.RenderEndTag();
            writer.Write("月");
            writer.RenderEndTag();

            NextPrevStyle.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "right");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddAttribute(HtmlTextWriterAttribute.Title, "转到下一个月");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "changemonth(document.getElementById('" + this.ClientID + "'),1)");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write(">");
            writer.RenderEndTag();
            writer.RenderEndTag();

            // Closes the inner row, the inner table, the title cell and the outer title row, in
            // that order.
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);//title

            // Ordered from Sunday, matching JavaScript getDay where 0 is Sunday, which display
            // relies on for startPage.
            string[] WeekDays = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };

            foreach (string item in WeekDays)
            {
                DayHeaderStyle.AddAttributesToRender(writer);
                writer.AddAttribute(HtmlTextWriterAttribute.Scope, "col");
                if (DayHeaderStyle.HorizontalAlign == HorizontalAlign.NotSet)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Abbr, item);
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                // Writes only the third character of each name, e.g. "星期日" gives "日"; the full
                // name stays in abbr.
                writer.Write(item.Substring(2));
                writer.RenderEndTag();

            }
            writer.RenderEndTag();//end title
            writer.WriteLine("<!--endPage:header-->");

            // Runs from 0 to 41 across six rows, giving each cell the _dayN id and click index
            // that the script uses.
            int day = 0;
            for (int row = 0; row < 6; row += 1)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                for (int week = 0; week < 7; week += 1)
                {
                    if (week == 0 || week == 6)
                    {
                        WeekendDayStyle.AddAttributesToRender(writer);
                    }
                    else
                    {
                        DayStyle.AddAttributesToRender(writer);
                    }

                    if (DayStyle.HorizontalAlign == HorizontalAlign.NotSet)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
                    }
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, "14%");
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "_day" + day);
                    // setvalue tells which month a clicked cell belongs to by comparing its shown
                    // day d with the index. If d-2 > index, the cell is a leading grey cell of the
                    // previous month, e.g. index 3 showing 29. If d+26 < index, it is a trailing
                    // cell of the next month, e.g. index 38 showing 2. Otherwise the cell belongs
                    // to the shown month.
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "setvalue(document.getElementById('" + this.ClientID + "')," + day + ")");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.RenderEndTag();
                    day += 1;
                }
                writer.RenderEndTag();
            }



            // Closes the outer table and then the popup div.
            writer.RenderEndTag();
            writer.RenderEndTag();
        }
    }
}
