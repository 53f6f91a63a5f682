/*
 * Carries the title, body, redirect target and delay in seconds for a message page. The target
 * defaults to the referring page, or to a history-back script.
 */
using System;
using System.Web;
using PelraNex.Configuration;

namespace PelraNex
{
	/// <summary>
	/// 消息类
	/// </summary>
	public class MessageInfo
	{
		private string href;
		private string title="信息提示";
		private int second=3;
		private string body="";
		public MessageInfo()
		{
			try
			{
				// Any failure reading the setting or the referrer, such as a request without a
				// referrer, falls through to the history-back script below.
				if(AppSettings.GetValue("framestruct")=="1")
				{ href="javascript: window.history.go(-1)"; }
				else
				{
					href= WebHelper.GetContext().Request.UrlReferrer.ToString();
				}
			}catch{}
			if(String.IsNullOrEmpty(href))
			{
				href="javascript: window.history.go(-1)";
			}
		}


		public string Title
		{
			get{	return title;}
			set{	title=value;}
		}
		public string Href
		{
			get
			{
				if(String.IsNullOrEmpty(href))
				{ href="/"; }
				return href;
			}
			set
			{  					
				if(!String.IsNullOrEmpty(value))
				{ href=value; } 
			}
		}
		public  int Second
		{
			get{	return second;}
			set{	second=value;}
		}
		public string Body
		{
			get{return body;}
			set{body=value;}
		}
	}
}
