using System;
using System.Web;
using System.Web.Configuration;

namespace PelraNex.Configuration
{
    /// <summary>
    /// A plain serializable pair: a LookFor pattern and a SendTo target.
    /// </summary>
    [Serializable]
    public class RewriterRule
    {
        private string lookFor;

        public string LookFor
        {
            get { return lookFor; }
            set { lookFor = value; }
        }
        private string sendTo;

        public string SendTo
        {
            get { return sendTo; }
            set { sendTo = value; }
        }
    }
}
