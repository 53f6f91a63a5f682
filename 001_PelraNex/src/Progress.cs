/*
 * Tracks named progress records that one request updates and another polls. SetProgress creates or
 * updates a record under a key; GetProgress and GetPercentage read it, and a record that has
 * reached its maximum is dropped after being read once. The register helpers build a script that
 * opens a small centered window with the key appended as the k query parameter, so the polling
 * page knows which record to read.
 */
namespace PelraNex
{
    using System;
    using System.Web.UI.WebControls;

    public class Progress
    {
        private string name = "progress";

        /// <summary>
        /// The key used when a caller passes an empty one. It also names the slot in
        /// HttpContext.Items where the table is kept.
        /// </summary>
        private static string ProgressKey = "____meta_progress";

        private string statusText = "";
        private int maximum = 100;
        private int _value;
        private int minimum;
        /// <summary>
        /// Static, so once it is filled every later call in the application gets the same table,
        /// whatever request it comes from.
        /// </summary>
        private static System.Collections.Hashtable progressTable;

        public Progress() { }

        public int Maximum
        {
            get { return this.maximum; }
            set { this.maximum = value; }
        }

        public int Minimum
        {
            get { return this.minimum; }
            set { this.minimum = value; }
        }

        public int Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string StatusText
        {
            get { return this.statusText; }
            set { this.statusText = value; }
        }

        private static System.Collections.Hashtable GetProgressTable
        {
            get
            {
                // Only the first call looks in the current request's Items; later calls return the
                // cached static table directly.
                if (null == Progress.progressTable)
                {
                    progressTable = WebHelper.GetContext().Items[Progress.ProgressKey] as System.Collections.Hashtable;
                    if (null == progressTable)
                    {
                        // Shared by the requests that report and read progress, so synchronized.
                        progressTable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
                        WebHelper.GetContext().Items[Progress.ProgressKey] = progressTable;
                    }
                }
                return Progress.progressTable;
            }

        }

        public static void SetProgress(string key, int value, string status)
        {
            // Uses the default range of 0 to 100.
            SetProgress(key, value, status, 0, 100);
        }

        public static void SetProgress(string key, int value, string status, int min, int max)
        {
            if (string.IsNullOrEmpty(key))
                key = Progress.ProgressKey;

            System.Collections.Hashtable table = GetProgressTable;
            // An existing record is reused and all four fields are overwritten, so a later call
            // can change the range as well as the value.
            Progress progress = table[key] as Progress;
            if (null == progress)
            {
                progress = new Progress();
                progress.Name = key;
                table[progress.Name] = progress;
            }
            progress.Minimum = min;
            progress.Maximum = max;
            progress.Value = value;
            progress.StatusText = status;
        }

        public static Progress GetProgress(string key)
        {
            System.Collections.Hashtable table = Progress.GetProgressTable;
            if (null == table) return new Progress();

            if (string.IsNullOrEmpty(key))
                key = Progress.ProgressKey;

            Progress progress = table[key] as Progress;

            // An unknown key gives a fresh record with value 0 in the range 0 to 100, so a poll
            // made before the first SetProgress reads 0%.
            if (null == progress)
                progress = new Progress();

            // A finished record is removed from the table but still returned here, so the poll
            // that sees completion gets the final values and the next poll gets a fresh record.
            if (progress.Value >= progress.Maximum)
            {
                GetProgressTable[progress.Name] = null;
            }

            if (null != progress) return progress;

            return new Progress();
        }

        public static string GetPercentage(string key)
        {
            Progress p = GetProgress(key);
            // The value is scaled before dividing so the truncation comes last. For example, with
            // min 0, max 200 and value 50, 5000 / 200 gives "25".
            int value = (p.Value - p.Minimum) * 100;
            int max = p.Maximum - p.Minimum;
            // Equal bounds would divide by zero, so the divisor becomes 1 and the result is (value
            // - min) * 100.
            if (max == 0) max = 1;
            value = (int)(1.0 * value / max);
            return value.ToString();
        }


        public static void RegisterProgressBar(WebControl button, string url, string progressKey)
        {
            string template = "javascript:window.open('${url}$','_blank','status=no,toolbar=no,menubar=no,location=no,height=100,width=398,left='+${l}$+',top='+${t}$, true);";
            // The key is added with & when the URL already has a query string after its first
            // character, and with ? otherwise.
            string urlReal = url.IndexOf("?") > 0 ? url + "&k=" + progressKey : url + "?k=" + progressKey;
            string script = template.Replace("${url}$", System.Web.HttpUtility.JavaScriptStringEncode(urlReal));
            script = script.Replace("${progressKey}$", System.Web.HttpUtility.JavaScriptStringEncode(progressKey));
            // These expressions center a 398 by 100 window on the screen, matching the size given
            // in the window.open features.
            script = script.Replace("${l}$", "(window.screen.availWidth-398)/2");
            script = script.Replace("${t}$", "(window.screen.availHeight-100)/2");
            button.Attributes["onclick"] = script;
        }

        /// <summary>
        /// Builds the same script as RegisterProgressBar but returns it instead of setting a
        /// button's onclick.
        /// </summary>
        public static string GetRegisterProgressBarScript(string url, string progressKey)
        {
            string template = "javascript:window.open('${url}$','_blank','status=no,toolbar=no,menubar=no,location=no,height=100,width=398,left='+${l}$+',top='+${t}$, true);";
            string urlReal = url.IndexOf("?") > 0 ? url + "&k=" + progressKey : url + "?k=" + progressKey;
            string script = template.Replace("${url}$", System.Web.HttpUtility.JavaScriptStringEncode(urlReal));
            script = script.Replace("${progressKey}$", System.Web.HttpUtility.JavaScriptStringEncode(progressKey));
            script = script.Replace("${l}$", "(window.screen.availWidth-398)/2");
            script = script.Replace("${t}$", "(window.screen.availHeight-100)/2");
            return script;
        }

    }
}
