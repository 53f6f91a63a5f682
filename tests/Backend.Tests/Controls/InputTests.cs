/*
 * Renders each input control on a page through ControlPage and checks the markup and client script
 * it writes. Tests that need a postback first render once and read a generated button name out of
 * the HTML with a regular expression. They then post that name back through ControlPage.Request,
 * using a builder lambda that makes the controls afresh for each request. The builders capture a
 * counter, so a handler raised on the second request shows up in the assertion. Regions and
 * RegionTables feed LinkageList from an ArrayList of objects and from a DataSet, and Checker is
 * the callback target for CallbackValidator.
 */
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI;
using PelraNex.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class InputTests
    {
        [Fact]
        public void DatePickersWriteTheDateBoxesTheDayGridAndTheirScript()
        {
            DropDownCalendar calendar = new DropDownCalendar();
            calendar.ID = "date";
            // This value is what puts value="2024" into the year box checked below.
            calendar.Value = new DateTime(2024, 3, 9);
            DropDownCalendarA other = new DropDownCalendarA();
            other.ID = "date2";

            string html = ControlPage.Render(calendar, other);

            Assert.Contains("function showCalendar(calendar)", html);
            Assert.Contains("id=\"date_yeartext\"", html);
            Assert.Contains("value=\"2024\"", html);
            // The grid's cells are numbered from 0, so day41 is the 42nd cell. Finding it for both
            // IDs shows that each picker writes its full grid under its own ID prefix, even the
            // second one, which has no Value.
            Assert.Contains("id=\"date_day41\"", html);
            Assert.Contains("date2_day41", html);
        }

        [Fact]
        public void DatePickersValidateTheDayAgainstTheMonthTyped()
        {
            // The two register their script under one key, so each gets a page of its own.
            foreach (Control calendar in new Control[] { new DropDownCalendar(), new DropDownCalendarA() })
            {
                string html = ControlPage.Render(calendar);

                // The month box holds 1 to 12; daysInMonth counts months from 0.
                Assert.Contains("m = today.getMonth() + 1;", html);
                // For a month typed as 3, daysInMonth gets 2, which is March's index counted from
                // 0.
                Assert.Contains("d > daysInMonth(m-1,y)", html);
            }
        }

        [Fact]
        public void InputPanelWritesACaptionAndBoxPerItem()
        {
            InputPanel panel = new InputPanel();
            panel.ID = "input";
            InputTextBox name = new InputTextBox();
            name.Caption = "Name";
            name.InputValue = "Ann";
            InputDropDownList kind = new InputDropDownList();
            kind.Caption = "Kind";
            panel.Items.Add(name);
            panel.Items.Add(kind);

            string html = ControlPage.Render(panel);

            // Stripping CR, LF and tab makes the check ignore indentation, so it only tests that
            // the caption cell is followed directly by the cell holding the box.
            Assert.Contains("Name</td><td><input", html.Replace("\r", "").Replace("\n", "").Replace("\t", ""));
            Assert.Contains("value=\"Ann\"", html);
            Assert.Contains("<select", html);
            // "确定" (OK) is the caption of the panel's own submit button, which is written even
            // though no button was added to Items.
            Assert.Contains("value=\"确定\"", html);
        }

        [Fact]
        public void InputPanelRaisesItsClickWhenItsButtonIsPressed()
        {
            int clicks = 0;
            // The lambda runs once for the first render and again for the postback. Each run makes
            // a new panel with ID "input", so the posted button name still matches, and every
            // run's handler bumps the shared clicks.
            Func<Control[]> build = () =>
            {
                InputPanel panel = new InputPanel { ID = "input" };
                panel.InputPanelClick += delegate { clicks++; };
                return new Control[] { panel };
            };

            string html = ControlPage.Render(build());
            // The panel generates the button's name attribute, so it is read from the HTML rather
            // than assumed; group 1 is that name.
            string button = Regex.Match(html, "name=\"([^\"]*)\" value=\"确定\"").Groups[1].Value;
            // An empty __VIEWSTATE field makes ASP.NET treat the request as a postback. The
            // button's name=value pair, with the caption percent-encoded, is what makes the panel
            // raise InputPanelClick.
            ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&" + button + "=" + Uri.EscapeDataString("确定"), null, build);

            // Exactly one click is expected, because the first render is not a postback and raises
            // nothing.
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void EnumAndColorListsFillThemselvesOnTheFirstRequest()
        {
            EnumDropDownList sizes = new EnumDropDownList();
            // EnumType takes an assembly-qualified type name. The options are the enum's members
            // with their numeric values, such as Fixed as 0 and Fill as 1.
            sizes.EnumType = typeof(SizeMode).AssemblyQualifiedName;
            ColorDropDownList colors = new ColorDropDownList();
            // Bound by the page before their own load binds them again.
            sizes.DataBind();
            colors.DataBind();

            string html = ControlPage.Render(sizes, colors);

            // Assert.Single shows that binding twice, here and again on load, does not duplicate
            // the options.
            Assert.Single(Regex.Matches(html, "<option value=\"0\">Fixed</option>"));
            // The colour list begins with one empty-valued option captioned "颜色" (colour).
            Assert.Single(Regex.Matches(html, "<option value=\"\">颜色</option>"));
            Assert.Contains("<option value=\"1\">Fill</option>", html);
            Assert.Contains("<option value=\"\">颜色</option>", html);
            // Each colour option carries its own colour as a background style; here it is pure
            // red.
            Assert.Contains("background-color:#ff0000", html);
        }

        [Fact]
        public void ColorListKeepsItsColoursAfterAPostback()
        {
            // The first request renders the list so its form can be posted back.
            string form = ControlPage.Render(new ColorDropDownList { ID = "colors" });

            // The posted form sets the colors field to #ff0000. Green must still be listed
            // afterwards, which shows that the options survive the postback and are not lost once
            // one colour is chosen.
            string html = ControlPage.Request("http://127.0.0.1/controls.aspx", ViewPage.Back(form, ViewPage.FormOf("", "colors", "#ff0000")),
                null, () => new Control[] { new ColorDropDownList { ID = "colors" } });

            Assert.Contains("<option value=\"#00ff00\" style=\"background-color:#00ff00;\">", html);
        }

        /// <summary>
        /// Returns the same two top-level regions for any id. A child's id is the parent's id with
        /// "1" appended, so parent "2" gives the child "21".
        /// </summary>
        class Regions : ILinkageDataSource
        {
            public class Region
            {
                public string Id { get; set; }
                public string Name { get; set; }
            }

            public object GetList(string id)
            {
                return new ArrayList { new Region { Id = "1", Name = "North" }, new Region { Id = "2", Name = "South" } };
            }

            public object GetChildList(string id)
            {
                return new ArrayList { new Region { Id = id + "1", Name = "Town" } };
            }
        }

        // The regions as a data set's table.
        class RegionTables : ILinkageDataSource
        {
            /// <summary>
            /// Builds a DataSet holding one table with the single row 3/East. The list must find
            /// the table inside the set to write option 3.
            /// </summary>
            public object GetList(string id)
            {
                DataSet set = new DataSet();
                DataTable table = set.Tables.Add("regions");
                table.Columns.Add("Id");
                table.Columns.Add("Name");
                table.Rows.Add("3", "East");
                return set;
            }

            public object GetChildList(string id)
            {
                // The child level is the same table, whatever id is asked for.
                return GetList(id);
            }
        }

        [Fact]
        public void LinkageListWritesTheFirstLevelAndItsCallbackScript()
        {
            LinkageList list = new LinkageList();
            list.ID = "region";
            list.DataValueField = "Id";
            list.DataTextField = "Name";
            list.DataSource = new Regions();
            // A second list on the page, over a data set.
            LinkageList towns = new LinkageList { ID = "towns", DataValueField = "Id", DataTextField = "Name", DataSource = new RegionTables() };

            string html = ControlPage.Render(list, towns);

            // The first-level select gets the id region_List_1. Its onchange passes the list's ID
            // and the select's id to region_sendToServer, which is named after the control.
            Assert.Contains("<select id='region_List_1' onchange=\"region_sendToServer('region','region_List_1')\">", html);
            Assert.Contains("<option value='2' >South</option>", html);
            Assert.Contains("function region_sendToServer(pid,id)", html);
            // The level change goes to the server through WebForm_DoCallback, the ASP.NET client
            // callback function.
            Assert.Contains("WebForm_DoCallback", html);
            Assert.Contains("o.parentNode.removeChild(o);", html);
            Assert.Contains("<option value='3' >East</option>", html);
            // Each list gets its own functions and variables prefixed with its ID, so two lists on
            // one page don't clash.
            Assert.Contains("function towns_sendToServer(pid,id)", html);
            Assert.Contains("region_valueId='", html);
            Assert.Contains("towns_valueId='", html);
        }

        [Fact]
        public void CompareControlHandsItsSettingsToCompareJs()
        {
            CompareControl box = new CompareControl();
            box.ID = "p1";
            box.SortId = "phones";
            box.Name = "Phone 1";
            box.CompareUrl = "compare.aspx";
            box.ContentPanelId = "panel";

            string html = ControlPage.Render(box);

            // The onclick passes SortId, the element's own id and Name to check(). The quotes come
            // out as &#39; because the attribute value is HTML-encoded.
            Assert.Contains("javascript:check(&#39;phones&#39;,this.id,&#39;Phone 1&#39;);", html);
            Assert.Contains("compareUrl='compare.aspx';", html);
            // This is the limit message: only 5 products of one kind can be compared.
            Assert.Contains("msg_overrun='对不起，您只能选择5款同类产品比较！';", html);
            Assert.Contains("redraw();", html);
            // The comparison script is served as an embedded resource through WebResource.axd.
            Assert.Contains("WebResource.axd?d=", html);
        }

        [Fact]
        public void ImageCheckBoxShowsTheImageOfItsState()
        {
            ImageCheckBox on = new ImageCheckBox();
            on.Checked = true;
            on.TrueImageUrl = "/images/yes.gif";
            on.RenderTitle = true;
            ImageCheckBox off = new ImageCheckBox();
            off.FalseImageUrl = "/images/no.gif";

            string html = ControlPage.Render(on, off);

            // The checked box shows TrueImageUrl at a fixed 16×15 size and, because RenderTitle is
            // set, alt "是" (yes). The unchecked box leaves RenderTitle false and so has no alt.
            Assert.Contains("<img src=\"/images/yes.gif\" height=\"15\" width=\"16\" alt=\"是\" />", html);
            Assert.Contains("<img src=\"/images/no.gif\" height=\"15\" width=\"16\" />", html);
        }

        /// <summary>
        /// A callback handler that does nothing, giving the validator a control ID to call; it
        /// answers with an empty string.
        /// </summary>
        class Checker : Control, ICallbackEventHandler
        {
            public void RaiseCallbackEvent(string eventArgument)
            {
            }

            public string GetCallbackResult()
            {
                return "";
            }
        }

        [Fact]
        public void CallbackValidatorSendsTheFieldToItsHandler()
        {
            Checker checker = new Checker();
            checker.ID = "checker";
            System.Web.UI.WebControls.TextBox name = new System.Web.UI.WebControls.TextBox();
            name.ID = "name";
            CallbackValidator validator = new CallbackValidator();
            validator.ID = "check";
            validator.ControlToValidate = "name";
            // CallbackEventHandler names the handler control by its ID, which becomes the first
            // argument of WebForm_DoCallback.
            validator.CallbackEventHandler = "checker";
            validator.Text = "Check";

            string html = ControlPage.Render(checker, name, validator);

            Assert.Contains("onclick=\"check_Send()\"", html);
            Assert.Contains(">Check</button>", html);
            Assert.Contains("<button type=\"button\" onclick=\"check_Send()\"", html);
            // The generated script reads the validated box's value through its client id.
            Assert.Contains("document.getElementById('name').value", html);
            Assert.Contains("WebForm_DoCallback('checker',flag,check_Response", html);
        }
    }
}
