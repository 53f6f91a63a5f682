/*
 * Renders the remaining widgets and checks their markup, scripts and server-side effects. These
 * are the task and progress pollers, the modal dialog, the message boxes, the rotators, images,
 * uploads, and the text and object editors. Request-driven tests build their controls in a lambda
 * per request and post a body through ControlPage.Request. They then check the control or data
 * object that the lambda captured. Form bodies carry an empty __VIEWSTATE so the request counts as
 * a postback. ObjectEditorControl loads a skin registered through Skins.Add, and the upload test
 * writes into a folder under the site that finally removes.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex;
using PelraNex.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class WidgetTests
    {
        /// <summary>
        /// A task that sleeps 2 seconds, so it is still running when the info control reports; its
        /// Progress text "half" appears in the reply.
        /// </summary>
        class Counting : IAsyncTask
        {
            public void Target()
            {
                System.Threading.Thread.Sleep(2000);
            }

            public string Progress()
            {
                return "half";
            }
        }

        [Fact]
        public void AsyncTaskInfoPollsAndReportsTheRunningTasks()
        {
            AsyncTaskInfo info = new AsyncTaskInfo();
            info.ID = "tasks";
            info.InfoStyle = AsyncTaskInfoStyle.Detailed;
            // The task is registered with the shared manager under the name "import", which heads
            // its line in the report.
            AsyncTaskManager.Instance().RegistTask(new Counting(), "import");

            string html = ControlPage.Render(info);
            ((ICallbackEventHandler)info).RaiseCallbackEvent("");
            string reply = ((ICallbackEventHandler)info).GetCallbackResult();

            Assert.Contains("window.setInterval('___asyntask()',", html);
            // The client puts the callback reply into the control's own element.
            Assert.Contains("document.getElementById('tasks').innerHTML=args;", html);
            Assert.Contains("WebForm_DoCallback('tasks','',get_asyntaskinfo,", html);
            // The Detailed style writes name, progress and "用时" (time taken) in a <dd>.
            Assert.Contains("<dd>import: half (用时", reply);
        }

        [Fact]
        public void ProgressBarWritesTheBarAndPollsForProgress()
        {
            ProgressBar bar = new ProgressBar();
            bar.ID = "progress";

            string html = ControlPage.Render(bar);

            // The bar cell starts 1px wide.
            Assert.Contains("<TD id='bar' bgColor='highlight' width='1px' ></TD>", html);
            // The client polls for progress every 200 ms.
            Assert.Contains("window.setInterval('getProgress()', 200);", html);
            Assert.Contains("WebForm_DoCallback('progress',flag,update", html);
        }

        [Fact]
        public void ModalDialogAOpensItsFormAndKeepsTheValueInAHiddenField()
        {
            ModalDialogA dialog = new ModalDialogA();
            dialog.ID = "pick";
            // "~/" is resolved, and fn is appended with "?" because the URL has no query.
            dialog.FormURL = "~/pick.aspx";
            dialog.DialogWidth = 300;
            dialog.DialogHeight = 200;
            dialog.Text = "Choose";
            // A form URL with a query of its own takes fn after an &.
            ModalDialogA query = new ModalDialogA { ID = "kind", FormURL = "~/pick.aspx?kind=color", InputId = "colour" };
            System.Web.UI.HtmlControls.HtmlInputHidden colour = new System.Web.UI.HtmlControls.HtmlInputHidden { ID = "colour" };

            string html = ControlPage.Render(dialog, colour, query);

            // A client helper that stores the dialog's return value.
            Assert.Contains("function __modalsetvalue(id,val,clear)", html);
            Assert.Contains("window.showModalDialog(&#39;/pick.aspx?fn=&#39;", html);
            // Width and height become pixel dialog features, with status, resizing and scrolling
            // turned off.
            Assert.Contains("dialogWidth=300px;dialogHeight=200px;status=No;resizable=No;scroll=No", html);
            Assert.Contains("Choose", html);
            // The URL already has a query, so fn follows "&", written as &amp;.
            Assert.Contains("window.showModalDialog(&#39;/pick.aspx?kind=color&amp;fn=&#39;", html);
        }

        [Fact]
        public void ModalDialogAOpensAndClosesFromThePagesCode()
        {
            Func<Control[]> build = () =>
            {
                ModalDialogA dialog = new ModalDialogA { ID = "pick", FormURL = "~/pick.aspx" };
                Button open = new Button { ID = "open" };
                // The open and close buttons call the dialog's server methods. Each request's
                // builder wires them to that request's dialog.
                open.Click += (sender, e) => dialog.ShowModalDialog();
                Button close = new Button { ID = "close" };
                close.Click += (sender, e) => dialog.CloseWindow("blue");
                return new Control[] { dialog, open, close };
            };

            // Posting open=open clicks the button, and the dialog writes a script that opens the
            // modal window and stores its result in the hidden field ____META_CONTROL_RETURNVALUE.
            // The optional CDATA group matches script blocks with or without that wrapper.
            string html = ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&open=open", null, build);
            Assert.Matches("<script[^>]*>\\s*(//<!\\[CDATA\\[\\s*)?javascript:__modalsetvalue\\('____META_CONTROL_RETURNVALUE',window.showModalDialog\\('/pick.aspx\\?fn='", html);
            Assert.Contains("document.getElementById('____META_CONTROL_RETURNVALUE').value", html);

            html = ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&close=close", null, build);
            // CloseWindow("blue") writes a script that sets returnValue to 'blue' and closes the
            // window.
            Assert.Matches("<script[^>]*>\\s*(//<!\\[CDATA\\[\\s*)?javascript:window.returnValue='blue';window.close\\(\\);", html);
        }

        [Fact]
        public void ModalDialogAGivesTheValuePostedInItsHiddenField()
        {
            // The variable is assigned inside the builder so the test can reach the request's own
            // instance.
            ModalDialogA dialog = null;

            // The hidden field is posted with "blue", which GetValue reads back.
            ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&____META_CONTROL_RETURNVALUE=blue", null,
                () => new Control[] { dialog = new ModalDialogA { ID = "pick" } });

            Assert.Equal("blue", dialog.GetValue());
        }

        [Fact]
        public void ModalDialogAInServerModeRunsClosingWhenItsButtonIsPressed()
        {
            Func<Control[]> build = () =>
            {
                // In server mode the dialog writes a button captioned with Text, and the string
                // Closing returns becomes the window's returnValue.
                ModalDialogA dialog = new ModalDialogA { ID = "done", Function = Function.Server, Text = "Done" };
                dialog.Closing += () => "red";
                return new Control[] { dialog };
            };

            string html = ControlPage.Render(build());
            // The button's generated name is read from the HTML; group 1 holds it.
            string button = Regex.Match(html, "name=\"([^\"]*)\" value=\"Done\"").Groups[1].Value;
            string answer = ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&" + button + "=Done", null, build);

            Assert.Matches("<script[^>]*>\\s*(//<!\\[CDATA\\[\\s*)?javascript:window.returnValue='red';window.close\\(\\);", answer);
        }

        [Fact]
        public void MessageBoxAndErrorMessageShowTheirMessage()
        {
            MessageBox box = new MessageBox();
            box.ID = "note";
            box.MessageString = "Saved.";
            ErrorMessage error = new ErrorMessage();

            string html = ControlPage.RenderWith(delegate
            {
                // The request gets an in-process, cookie-mode session with a 20-minute timeout
                // before SetMessage runs, so the message set here can reach the ErrorMessage
                // control.
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer(
                    "s1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                    HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                Messages.SetMessage("Could not save.", "/back.aspx", 0);
            }, box, error);

            // The box's element id is its ID followed by "-MessageBox".
            Assert.Contains("id=\"note-MessageBox\"", html);
            Assert.Contains("Saved.", html);
            // "信息提示" (message) is the box's heading.
            Assert.Contains("信息提示", html);
            Assert.Contains("Could not save.", html);
        }

        [Fact]
        public void ImageRotatorCyclesItsImagesFromAScript()
        {
            ImageRotator rotator = new ImageRotator();
            rotator.ID = "rot";
            ImageItem one = new ImageItem();
            one.ImageUrl = "/pics/1.jpg";
            one.NavigateUrl = "one.aspx";
            ImageItem two = new ImageItem();
            two.ImageUrl = "/pics/2.jpg";
            two.NavigateUrl = "two.aspx";
            rotator.Items.Add(one);
            rotator.Items.Add(two);
            // A second rotator on the page runs a script of its own; a hidden one, never
            // rendered, saves its state without items.
            ImageRotator other = new ImageRotator();
            other.ID = "rot2";
            other.Items.Add(new ImageItem { ImageUrl = "/pics/3.jpg" });

            string html = ControlPage.Render(rotator, other, new ImageRotator { ID = "off", Visible = false });

            Assert.Contains("/pics/1.jpg", html);
            Assert.Contains("/pics/2.jpg", html);
            // The link for the second image calls rot_changeimg(2), so images are counted from 1.
            Assert.Contains("javascript:rot_changeimg(2);", html);
            Assert.Contains("function rot2_change_img()", html);
            // Each rotator starts its own cycle at the end of its own script.
            Assert.Contains("rot_change_img();</script>", html);
            Assert.Contains("rot2_change_img();</script>", html);
        }

        [Fact]
        public void ImagesAndMediaWriteTheirPicturesAndLinks()
        {
            Thumbnail thumb = new Thumbnail();
            thumb.ID = "thumb";
            thumb.ImageUrl = "~/images/photo.jpg";
            thumb.ImageWidth = 80;
            thumb.ImageHeight = 60;
            ExtendImage image = new ExtendImage();
            image.ImageUrl = "/images/logo.gif";
            image.NavigateUrl = "/default.aspx";
            Media media = new Media();
            media.MediaUrl = "/images/more.gif";
            media.NavigateUrl = "/more.aspx";

            string html = ControlPage.Render(thumb, image, media);

            // The thumbnail's src carries the resolved image path, width, height and style=0, with
            // & HTML-encoded.
            Assert.Contains("src=/images/photo.jpg&amp;width=80&amp;height=60&amp;style=0", html);
            // With a NavigateUrl set, the image is wrapped in a link that opens in a new window.
            Assert.Contains("<a href=\"/default.aspx\" target=\"_blank\"><img src=\"/images/logo.gif\"", html);
            Assert.Contains("href=\"/more.aspx\"", html);
            Assert.Contains("/images/more.gif", html);
        }

        [Fact]
        public void FloaterFloatsAtItsPlace()
        {
            Floater floater = new Floater();
            floater.ID = "ad";
            floater.Top = Unit.Pixel(100);
            floater.Left = Unit.Pixel(10);

            string html = ControlPage.Render(floater);

            Assert.Contains("id=\"ad\"", html);
            Assert.Contains("100", html);
        }

        [Fact]
        public void ExtendFileUploadWritesAFileInput()
        {
            ExtendFileUpload upload = new ExtendFileUpload();
            upload.ID = "file";

            string html = ControlPage.Render(upload);

            // The file input is named File, and the add button calls __addfile to add another
            // input.
            Assert.Contains("<input type='file' name='File'>", html);
            Assert.Contains("__addfile(", html);
            Assert.Contains("<button type='button' id='add'", html);

            // Two files and a page posted: the files are saved under names of their own, the page
            // (a type the server runs) is not saved.
            string button = Regex.Match(html, "name=\"([^\"]*)\" value=\"上传\"").Groups[1].Value;
            // Builds one multipart section with boundary b. A file part also gets a filename and a
            // text/plain content type.
            Func<string, string, string, string> part = (name, file, text) =>
                "--b\r\nContent-Disposition: form-data; name=\"" + name + "\"" + (file == null ? "" : "; filename=\"" + file + "\"\r\nContent-Type: text/plain") + "\r\n\r\n" + text + "\r\n";
            string form = part("__VIEWSTATE", null, "") + part("File", "a.txt", "one") + part("File", "b.txt", "two")
                + part("File", "c.aspx", "<%-- page --%>") + part(button, null, "上传") + "--b--\r\n";
            // This is the physical folder behind FilePath "~/uploads-test".
            string folder = System.IO.Path.Combine(WebHost.SitePath, "uploads-test");
            System.IO.Directory.CreateDirectory(folder);
            try
            {
                ControlPage.Request("http://127.0.0.1/controls.aspx", form, null,
                    () => new Control[] { upload = new ExtendFileUpload { ID = "file", FilePath = "~/uploads-test" } });
                // Two names come back, for a.txt and b.txt; c.aspx is left out.
                Assert.Equal(2, upload.FilesName.Length);
                // Only the extensions are compared, because the control chooses the saved names.
                Assert.Equal(new[] { ".txt", ".txt" }, Array.ConvertAll(System.IO.Directory.GetFiles(folder), System.IO.Path.GetExtension));
            }
            finally
            {
                // The folder is deleted recursively even when an assertion fails.
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PostTextWritesTitleTextAndFooterLinks()
        {
            PostText post = new PostText();
            post.Title = "A post";
            post.Text = "Body text";
            post.FooterNavigates.Add("Comments", "/comments.aspx");

            string html = ControlPage.Render(post);

            Assert.Contains("A post", html);
            Assert.Contains("Body text", html);
            Assert.Contains("<a href=\"/comments.aspx\">Comments</a>", html);

            // A scrolling text sits in a box of the text style's size.
            post.IsScroll = true;
            post.TextStyle.Height = 100;
            html = ControlPage.Render(post);
            // WIDTH stays empty because the text style's width is not set.
            Assert.Matches("<div style=\"OVERFLOW:auto;HEIGHT:100px;WIDTH:;\">\\s*Body text\\s*</div></td>", html);
        }

        /// <summary>
        /// Age as an int and Floor as a nullable int test how posted text is converted into plain
        /// and nullable types.
        /// </summary>
        public class Profile
        {
            public string Name { get; set; }
            public string City { get; set; }
            public int Age { get; set; }
            public int? Floor { get; set; }
        }

        [Fact]
        public void TextEditorControlWritesABoxPerProperty()
        {
            TextEditorControl editor = new TextEditorControl();
            editor.ID = "edit";
            editor.DataSource = new Profile { Name = "Ann", City = "Oslo" };

            string html = ControlPage.Render(editor);

            // Each property's caption sits in a 120px cell.
            Assert.Contains("<td style=\"width:120px;\">Name</td>", html);
            Assert.Contains("value=\"Oslo\"", html);
        }

        [Fact]
        public void TextEditorControlSavesThePostedValuesInTheirPropertiesTypes()
        {
            Profile profile = new Profile { Name = "Ann", Age = 30 };

            // Form fields are named after the properties. save=Save presses the AcceptButton,
            // which makes the editor write the posted values into profile.
            ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&Name=Bob&Age=42&Floor=3&save=Save", null, () => new Control[] {
                new TextEditorControl { ID = "edit", AcceptButton = "save", DataSource = profile }, new Button { ID = "save" } });

            // The posted "42" is converted to int, and "3" to int?.
            Assert.Equal(42, profile.Age);
            Assert.Equal(3, profile.Floor);
        }

        [Fact]
        public void TextEditorControlResetShowsTheObjectOnce()
        {
            // Pressing reset ignores the posted Name=Bob and shows the object's Ann. Single shows
            // the boxes are written only once.
            string html = ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&Name=Bob&reset=Reset", null, () => new Control[] {
                new TextEditorControl { ID = "edit", ResetButton = "reset", DataSource = new Profile { Name = "Ann" } }, new Button { ID = "reset" } });

            Assert.Single(Regex.Matches(html, ">Name</td>"));
            Assert.Contains("value=\"Ann\"", html);
        }

        [Fact]
        public void IncludeControlWritesTheSiteFileItNamesInTheSiteCharset()
        {
            IncludeControl include = new IncludeControl();
            // The file's text is written into the page, decoded in the site's charset.
            include.FileName = "~/languages/culture.zh-CN.resx";

            string html = ControlPage.Render(include);

            // "保存" is the Save value inside that resource file.
            Assert.Contains("<value>保存</value>", html);
        }

        [Fact]
        public void ObjectEditorControlShowsItsObjectInTheSkinAndSavesThePostedValuesOnAccept()
        {
            Profile profile = new Profile { Name = "Ann", Age = 30 };
            // The ValueBox IDs match the property names, and the Save button's ID matches
            // AcceptButton.
            string skin = Skins.Add("ProfileEditor.ascx", "<t:ValueBox ID=\"Name\" runat=\"server\" />"
                + "<t:ValueBox ID=\"Age\" runat=\"server\" /><t:ValueBox ID=\"Floor\" runat=\"server\" /><asp:Button ID=\"Save\" runat=\"server\" />");
            // Each call makes a new editor over the same profile, so the second request writes
            // into the object the test checks.
            Func<ObjectEditorControl> editor = () =>
                new ObjectEditorControl { ID = "edit", FileUrl = skin, AcceptButton = "Save", DataSource = profile };

            string form = ControlPage.Render(editor());
            // The form comes back (as a GET, with the page's state) with the boxes changed and Save pressed.
            ControlPage.RenderAt("http://127.0.0.1/controls.aspx?edit%24ctl00%24Name=Bob&edit%24ctl00%24Age=42&edit%24ctl00%24Floor=5&edit%24ctl00%24Save="
                + Hidden(form, "__VIEWSTATE") + Hidden(form, "__EVENTVALIDATION"), editor());

            // The first render shows the object's original Name.
            Assert.Contains("value=\"Ann\"", form);
            Assert.Equal("Bob", profile.Name);
            Assert.Equal(42, profile.Age); // the posted text, converted to the property's type
            Assert.Equal(5, profile.Floor);
        }

        // "&name=value" of a hidden field the page wrote, to post back.
        static string Hidden(string form, string name)
        {
            // Takes the value attribute that follows the field's id and percent-encodes it; if the
            // field is absent, the value is empty.
            return "&" + name + "=" + Uri.EscapeDataString(Regex.Match(form, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }
    }
}
