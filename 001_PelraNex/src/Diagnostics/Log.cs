/*
 * Appends error and warning lines to a dated log file when tracing is on and the configured level
 * admits the message. The path is the configured prefix, mapped to a disk path when it starts with
 * "~", followed by the day as yyyyMMdd and ".log".
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Web;

namespace PelraNex.Diagnostics
{
	/// <summary>
	/// 日志：写入 DiagnosticConfiguration.TracingTraceFile 指定的位置，每天一个文件（前缀加 yyyyMMdd.log）
	/// </summary>
	public class Log
	{
		private static object lockHelper = new object();

		public static void WriteError(string message)
		{
			Write(TraceLevel.Error, message);
		}

		public static void WriteWarning(string message)
		{
			Write(TraceLevel.Warning, message);
		}

		private static void Write(TraceLevel level, string message)
		{
			// Warning ranks above Error in TraceLevel, so a configured level of Error drops
			// warnings, while Warning keeps both.
			if (!DiagnosticConfiguration.TracingEnabled || DiagnosticConfiguration.TracingTraceLevel < level)
				return;
			string prefix = DiagnosticConfiguration.TracingTraceFile;
			if (prefix.StartsWith("~"))
			{
				prefix = HttpContext.Current != null ? HttpContext.Current.Server.MapPath(prefix)
					: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, prefix.TrimStart('~', '/'));
				// A configured prefix ending in "/" names a folder, so a separator is added and
				// the dated file goes inside that folder instead of extending the folder's name.
				if (DiagnosticConfiguration.TracingTraceFile.EndsWith("/"))
					prefix += Path.DirectorySeparatorChar;
			}
			string file = prefix + DateTime.Now.ToString("yyyyMMdd") + ".log";
			// The lock stops concurrent requests in this process from appending to the file at the
			// same time.
			lock (lockHelper)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.AppendAllText(file, level.ToString() + ": " + message + Environment.NewLine);
			}
		}
	}
}
