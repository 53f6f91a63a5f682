/*
 * Renders a date picker: three text boxes for year, month and day, plus a button that toggles a
 * hidden popup month grid. The server writes only fixed markup, with IDs built from the control's
 * ID. The embedded JavaScript finds those same IDs to fill the grid, move between months and copy
 * a clicked cell into the boxes. On postback OnLoad rebuilds Value from the three posted boxes,
 * and Value is kept in view state so the next render shows it. Each style property is added just
 * before the tag of the part it styles.
 */
using System;
using System.Web.UI;
using System.Drawing;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace PelraNex.Controls
{
	/// <summary>
	/// 下拉式日历选择器
	/// </summary>
	[ToolboxData("<{0}:DropDownCalendar runat=server></{0}:DropDownCalendar>")]
	[ToolboxBitmap(typeof(DropDownCalendar),"Resource.Control.bmp")]
	public class DropDownCalendar : WebControl
	{
		/// <summary>
		/// Creates every style object up front, so the style getters never return null and
		/// RenderContents can call AddAttributesToRender on them without checks.
		/// </summary>
		public DropDownCalendar()
		{
			titleStyle = new TableItemStyle();
			dayStyle = new TableItemStyle();
			nextprevStyle = new TableItemStyle();
			dayHeaderStyle = new TableItemStyle();
			weekendDayStyle = new TableItemStyle();
			dateStyle = new TableItemStyle();
			buttonStyle = new Style();
		}

		private TableItemStyle titleStyle;
		
		private TableItemStyle dayStyle;

		private TableItemStyle nextprevStyle;

		private TableItemStyle dayHeaderStyle;

		private TableItemStyle weekendDayStyle;

		private TableItemStyle dateStyle;

		private Style buttonStyle;

		/// <summary>
		/// Registration key for the script block. Because it is a fixed string, all instances on a
		/// page share one registration.
		/// </summary>
		private string key="dropdowncalendar_script";

		/// <summary>
		/// Client code. showCalendar toggles the popup and, when opening it, draws the month typed
		/// in the boxes. changemonth and display redraw the 42 day cells, validate resets bad typed
		/// values, and setvalue copies a clicked cell into the boxes and closes the popup. Element
		/// IDs are the control ID plus the suffixes RenderContents writes, and daysInMonth takes a
		/// zero-based month.
		/// </summary>
		private string script=@"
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
    var start=new Date(year,month-1,1).getDay();   
    var days=daysInMonth(month-1,year);      
    var pm = month-1,py = year; 
    if ( pm == 0 ){
      pm = 12;
      py = year-1;
    }     
    var pd=daysInMonth(pm-1,py); 
    var day = calendar + '_day';     
    for(var i=0;i< start;i++){
       var td = document.getElementById(day+i);
       var d = pd-start+i+1;
       td.innerHTML='<font color = #808080>'+d+'</font>';        
       td.title=d+'日';     
    }
    for(var i= start+days; i< 42;i++){       
        var td = document.getElementById(day+i);  
        var d = i-start-days+1;     
        td.innerHTML='<font color = #808080>'+d+'</font>';   
        td.title=d+'日';                 
    }
    for(var i=1;i<=days;i++){    
        var td = document.getElementById( day +(start+i-1));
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

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			if ( Page != null )
			{
				ClientScriptManager cs = Page.ClientScript;
				Type type = Page.GetType();
				// The check is made per page type and key, so several calendars on one page emit
				// the script only once.
				if ( !cs.IsClientScriptBlockRegistered( type, key ) )
				{
					cs.RegisterClientScriptBlock( type, key, script,false);
				}	
				// On postback the date comes from the posted boxes, read under ID plus a suffix
				// because RenderInput gives each box a name equal to its id. Setting Value here
				// replaces whatever view state restored.
				if ( Page.IsPostBack )
				{
					string year = Page.Request.Form[ ID + "_yeartext" ];
					string month = Page.Request.Form[ ID + "_monthtext" ];
					string day = Page.Request.Form[ ID + "_daytext" ];
					// The parts are joined as year-month-day. If any part is missing, non-numeric
					// or out of range, Parse throws and the catch sets Value to today instead of
					// failing the request.
					try
					{
						Value = DateTime.Parse( year+"-"+month+"-"+day );
					}
					catch
					{
						Value = DateTime.Today;
					}
				}
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public TableItemStyle TitleStyle
		{
			get
			{
				return titleStyle;
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public TableItemStyle DayStyle
		{
			get
			{
				return dayStyle;
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public TableItemStyle NextPrevStyle
		{
			get
			{
				return nextprevStyle;
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public TableItemStyle DayHeaderStyle
		{
			get
			{
				return dayHeaderStyle;
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public TableItemStyle WeekendDayStyle
		{
			get
			{
				return weekendDayStyle;
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public TableItemStyle DateStyle
		{
			get
			{
				return dateStyle;
			}
		}

		[PersistenceMode( PersistenceMode.InnerProperty ),Category( "Styles" )]
		public Style ButtonStyle
		{
			get
			{
				return buttonStyle;
			}
		}

		[PersistenceMode( PersistenceMode.Attribute )]
		[DefaultValue("")]
		[Category( "Behavior" )]
		public DateTime Value
		{
			// Returns today whenever view state holds nothing, so a fresh control shows the
			// current date without storing it.
			get
			{
				object v = ViewState["Value"];
				if ( v == null )
				{
					return DateTime.Today;
				}
				return (DateTime)v;
			}
			set
			{
				ViewState["Value"] = value;
			}
		}

		/// <summary>
		/// Left empty so no wrapping element is written. RenderContents instead adds the control's
		/// own attributes to its first table, so that table carries the ID, class and style.
		/// </summary>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			//Do nothing
		}

		/// <summary>
		/// Pairs with RenderBeginTag: there is no wrapping element to close.
		/// </summary>
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			//Do nothing
		}

		/// <summary>
		/// Writes a narrow centred cell that holds a unit label between two input cells.
		/// </summary>
		private void RenderSeparator( HtmlTextWriter writer,string s )
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Width,"10%");
			writer.AddAttribute(HtmlTextWriterAttribute.Align,"center");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write(s);				
			writer.RenderEndTag();
		}

		/// <summary>
		/// Writes one borderless text box that fills its cell. A one-character value is padded with
		/// a zero, so month 7 shows as 07. The id and name are the same so OnLoad can read the
		/// posted value under that id, and onchange runs validate on all three boxes.
		/// </summary>
		private void RenderInput( HtmlTextWriter writer, string id,string value )
		{
			//Render Input Controls
			string v = value.Length == 1 ? "0"+value : value;
			writer.AddAttribute(HtmlTextWriterAttribute.Width,"16%");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Id,id);
			writer.AddAttribute(HtmlTextWriterAttribute.Name,id);
			writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle,"none");
			writer.AddStyleAttribute(HtmlTextWriterStyle.BorderWidth,"0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor,"transparent");
			writer.AddAttribute(HtmlTextWriterAttribute.Type,"text");
			writer.AddAttribute(HtmlTextWriterAttribute.Value,v);
			writer.AddAttribute(HtmlTextWriterAttribute.Onchange,"validate('"+ID+"')");
			writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign,"center");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height,"100%");
			writer.RenderBeginTag(HtmlTextWriterTag.Input );
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			//输出属性设置语句(ID，Class，Attribute)
			AddAttributesToRender( writer );

			// These defaults apply only when the page has not set a value: an inset border when no
			// border style is set, and a 1px width when no width is set.
			if ( BorderStyle == BorderStyle.NotSet )
			{
				writer.AddStyleAttribute("border","2px inset");
			}
			if ( this.Width == Unit.Empty )
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Width,"1px");
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			// The three box IDs must match the suffixes read in OnLoad and in the script's
			// validate, setvalue and showCalendar.
			RenderInput(writer,ID+"_yeartext",Value.Year.ToString());
			RenderSeparator(writer,"年");
			RenderInput(writer,ID+"_monthtext",Value.Month.ToString());
			RenderSeparator(writer,"月");
			RenderInput(writer,ID+"_daytext",Value.Day.ToString());
			RenderSeparator(writer,"日");
			//Render Button
			writer.AddAttribute(HtmlTextWriterAttribute.Width,"20%");
			writer.AddAttribute(HtmlTextWriterAttribute.Align,"right");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			ButtonStyle.AddAttributesToRender( writer );
			writer.AddAttribute(HtmlTextWriterAttribute.Id,ID+"_button");
			writer.AddAttribute(HtmlTextWriterAttribute.Type,"button");
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick,"showCalendar('"+ID+"')");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"18px");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height,"100%");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();

			//下拉式日期选择 
			if ( DesignMode ) return;
			// This point is reached only outside the designer; in the designer only the input row
			// appears. DateStyle applies first, then a 200px width and an outset border only where
			// DateStyle leaves them unset. The popup starts both undisplayed and hidden, because
			// showCalendar tests visibility to decide whether to open and then sets both
			// properties together.
			DateStyle.AddAttributesToRender(writer);
			if ( DateStyle.Width == Unit.Empty )
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"200px");
			if ( DateStyle.BorderStyle == BorderStyle.NotSet )
				writer.AddStyleAttribute("border","1px outset");
			writer.AddAttribute(HtmlTextWriterAttribute.Id,ID+"_date");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Position,"absolute");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display,"none");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Visibility,"hidden");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.AddAttribute(HtmlTextWriterAttribute.Width,"100%");
			writer.AddAttribute(HtmlTextWriterAttribute.Height,"100%");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing,"0");
			writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse,"collapse");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor,"hand");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			{
				//Header
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				{
					// Header frame
					TitleStyle.AddAttributesToRender( writer );
					// The title cell spans all seven day columns and holds a nested table with the
					// previous link, the year and month spans, and the next link.
					writer.AddAttribute(HtmlTextWriterAttribute.Colspan,"7");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding,"0");
						writer.AddAttribute(HtmlTextWriterAttribute.Width,"100%");
						writer.AddAttribute(HtmlTextWriterAttribute.Border,"0");
						writer.RenderBeginTag( HtmlTextWriterTag.Table );
						writer.RenderBeginTag(HtmlTextWriterTag.Tr);
						{
							//Next Prev
							NextPrevStyle.AddAttributesToRender( writer );
							writer.RenderBeginTag( HtmlTextWriterTag.Td );
							writer.AddAttribute( HtmlTextWriterAttribute.Title,"转到上一个月");
							// changemonth adds -1 or 1 to the month shown in the spans and wraps
							// across years. For example, month 12 plus 1 becomes month 1 of the
							// next year, and month 1 minus 1 becomes month 12 of the year before.
							writer.AddAttribute( HtmlTextWriterAttribute.Onclick,"changemonth('"+ID+"',-1)");
							writer.RenderBeginTag( HtmlTextWriterTag.A );
							writer.Write("<");
							writer.RenderEndTag();
							writer.RenderEndTag();

							//year month
							writer.AddAttribute(HtmlTextWriterAttribute.Align,"center");
							writer.AddAttribute(HtmlTextWriterAttribute.Width,"70%");
							writer.RenderBeginTag( HtmlTextWriterTag.Td );
							// Empty spans that display fills with the shown year and month.
							// changemonth and setvalue read them back, so the popup can browse a
							// month other than the one typed.
							writer.AddAttribute(HtmlTextWriterAttribute.Id,ID+"_year");
							writer.RenderBeginTag(HtmlTextWriterTag.Span);
							writer.RenderEndTag();
							writer.Write("年");
							writer.AddAttribute(HtmlTextWriterAttribute.Id,ID+"_month");
							writer.RenderBeginTag(HtmlTextWriterTag.Span);
							writer.RenderEndTag();
							writer.Write("月");
							writer.RenderEndTag();

							//Next Prev
							NextPrevStyle.AddAttributesToRender( writer );
							writer.AddAttribute(HtmlTextWriterAttribute.Align,"right");
							writer.RenderBeginTag( HtmlTextWriterTag.Td );
							writer.AddAttribute( HtmlTextWriterAttribute.Title,"转到下一个月");
							writer.AddAttribute( HtmlTextWriterAttribute.Onclick,"changemonth('"+ID+"',1)");
							writer.RenderBeginTag( HtmlTextWriterTag.A );
							writer.Write(">");
							writer.RenderEndTag();
							writer.RenderEndTag();
						}
						writer.RenderEndTag();
						writer.RenderEndTag();
					}
					writer.RenderEndTag();
				}
				writer.RenderEndTag();

				//Day Header
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				// The order starts on Sunday, matching getDay in display, where 0 is Sunday.
				string[] days = {"星期日","星期一","星期二","星期三","星期四","星期五","星期六"};
				foreach(string day in days)
				{
					DayHeaderStyle.AddAttributesToRender( writer );
					writer.AddAttribute(HtmlTextWriterAttribute.Scope,"col");
					if ( DayHeaderStyle.HorizontalAlign == HorizontalAlign.NotSet )
						writer.AddAttribute(HtmlTextWriterAttribute.Align,"center");
					writer.AddAttribute(HtmlTextWriterAttribute.Abbr,day );
					writer.RenderBeginTag( HtmlTextWriterTag.Th);
					// The full name goes into abbr, but the header shows each name without its
					// first two characters, leaving only the last character.
					writer.Write( day.Substring(2));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				writer.WriteLine("<!--end:header-->");
				//Content
				int index = 0;
				// Six rows of seven give 42 empty cells numbered 0 to 41, the range display's
				// loops cover. display puts day 1 in the cell whose index equals the first day's
				// weekday and greys the cells before and after it. For example, with the first on
				// weekday 3 in a 30-day month, cells 0 to 2 show the previous month's last days, 3
				// to 32 show 1 to 30, and 33 to 41 show 1 to 9.
				for ( int i = 0; i < 6; i ++ )
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					for ( int j = 0; j < 7; j ++ )
					{
						// Columns 0 and 6 are Sunday and Saturday in the header order, so they get
						// WeekendDayStyle. Centring, though, is decided by DayStyle's alignment
						// for every cell.
						if ( j == 0 || j == 6 )
							WeekendDayStyle.AddAttributesToRender( writer );
						else
							DayStyle.AddAttributesToRender( writer );
						if ( DayStyle.HorizontalAlign == HorizontalAlign.NotSet )
							writer.AddAttribute(HtmlTextWriterAttribute.Align,"center");
						writer.AddAttribute(HtmlTextWriterAttribute.Width,"14%");
						writer.AddAttribute(HtmlTextWriterAttribute.Id,ID+"_day"+index.ToString());
						// setvalue tells grey cells apart by comparing the day shown with the
						// index. In the example above, with a 31-day previous month, cell 0 shows
						// 29 and 29 minus 2 exceeds 0, so the month steps back. Cell 33 shows 1
						// and 1 plus 26 is below 33, so the month steps forward. A current-month
						// cell passes neither test.
						writer.AddAttribute(HtmlTextWriterAttribute.Onclick,"setvalue('"+ID+"',"+index+")");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						writer.RenderEndTag();
						index ++;
					}
					writer.RenderEndTag();
				}			
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
