/*
 * Reads diagnostic settings for tracing and the event log once, in the static constructor, and
 * exposes them as read-only static properties. The raw NameValueCollection comes from MCache under
 * "Diagnostics". If it is not there, it comes from the configuration section of that name and is
 * then stored with a dependency on web.config. Each value passes through a ReadSetting overload
 * that returns the hard-coded default when the key is missing or cannot be parsed. If the section
 * itself is absent, every default applies. The fields are filled only once per AppDomain.
 */
using System;
using System.Configuration;
using System.Collections.Specialized;
using System.Web; 
using System.Web.Caching;
using System.Diagnostics;

namespace PelraNex.Diagnostics
{
	/// <summary>
	/// This class reads values from the the Configuration.
	/// </summary>
	public class DiagnosticConfiguration
	{
		// Diagnostic configuration settings
		private const string TRACING_ENABLED = "Tracing.Enabled";
        private const string TRACING_TRACEFILE = "Tracing.TraceFile";
		private const string TRACING_TRACELEVEL = "Tracing.TraceLevel";
		private const string TRACING_SWITCHNAME = "Tracing.SwitchName";
		private const string TRACING_SWITCHDESCRIPTION = "Tracing.SwitchDescription";
		private const string EVENTLOG_ENABLED = "EventLog.Enabled";
		private const string EVENTLOG_MACHINENAME = "EventLog.Machine";
		private const string EVENTLOG_SOURCENAME = "EventLog.SourceName";
		private const string EVENTLOG_TRACELEVEL = "EventLog.LogLevel";

		// Diagnostic defaults
		private const bool TRACING_ENABLED_DEFAULT = true;
        private const string TRACING_TRACEFILE_DEFAULT = "~/log/";
		private const TraceLevel TRACING_TRACELEVEL_DEFAULT = TraceLevel.Verbose;
		private const string TRACING_SWITCHNAME_DEFAULT = "TraceSwitch";
		private const string TRACING_SWITCHDESCRIPTION_DEFAULT = "Application error and tracing information";
		private const bool EVENTLOG_ENABLED_DEFAULT = true;
		private const string EVENTLOG_MACHINENAME_DEFAULT = ".";
		private const string EVENTLOG_SOURCENAME_DEFAULT = "PelraNex";
		private const TraceLevel EVENTLOG_TRACELEVEL_DEFAULT = TraceLevel.Error;

		/// <summary>
		/// This is the raw section as read from the cache or configuration, and it is only used
		/// while the static constructor runs.
		/// </summary>
		private static NameValueCollection _settings;
		private static string key;

		// Diagnostic settings
		private static bool tracingEnabled;
        private static string tracingTraceFile;
		private static TraceLevel tracingTraceLevel;
		private static string tracingSwitchName;
		private static string tracingSwitchDescription;
		private static bool eventLogEnabled;
		private static string eventLogMachineName;
		private static string eventLogSourceName;
		private static TraceLevel eventLogTraceLevel;

		// Create the settings when the class is loaded.
		static DiagnosticConfiguration()
		{
			// Load the configuration settings from file into the settings objects.
			key = "Diagnostics";
			// A miss here, which gives null, sends the code to the configuration file.
			_settings = MCache.Get(key) as NameValueCollection;
			if (_settings == null)
			{
				_settings = ConfigurationManager.GetSection(key) as NameValueCollection;
				HttpContext context = HttpContext.Current;
				string file=string.Empty ;
				// Outside a web request there is no HttpContext for MapPath, so web.config is
				// located under the AppDomain base directory.
				if (context == null)
					file = System.IO.Path.Combine( System.AppDomain.CurrentDomain.BaseDirectory,"web.config");
				else
					file = context.Server.MapPath("~/web.config");
				// The dependency on web.config drops the cached section when the file changes. The
				// static fields below keep the values they already read.
				MCache.Max(key, _settings, new CacheDependency(file));
			}
			// Null here means the "Diagnostics" section does not exist or is not a
			// NameValueCollection, so every value takes its default.
			if (_settings == null)
			{
				tracingEnabled = TRACING_ENABLED_DEFAULT;
                tracingTraceFile = TRACING_TRACEFILE_DEFAULT;
				tracingTraceLevel = TRACING_TRACELEVEL_DEFAULT;
				tracingSwitchName = TRACING_SWITCHNAME_DEFAULT;
				tracingSwitchDescription = TRACING_SWITCHDESCRIPTION_DEFAULT;
				eventLogEnabled = EVENTLOG_ENABLED_DEFAULT;
				eventLogMachineName = EVENTLOG_MACHINENAME_DEFAULT;
				eventLogSourceName = EVENTLOG_SOURCENAME_DEFAULT;
				eventLogTraceLevel = EVENTLOG_TRACELEVEL_DEFAULT;
			}
			else
			{
                
				tracingEnabled = ReadSetting(_settings, TRACING_ENABLED, TRACING_ENABLED_DEFAULT);
                tracingTraceFile = ReadSetting(_settings, TRACING_TRACEFILE, TRACING_TRACEFILE_DEFAULT);
                tracingTraceLevel = ReadSetting(_settings, TRACING_TRACELEVEL, TRACING_TRACELEVEL_DEFAULT);
				tracingSwitchName = ReadSetting(_settings, TRACING_SWITCHNAME, TRACING_SWITCHNAME_DEFAULT);
				tracingSwitchDescription =	ReadSetting(_settings, TRACING_SWITCHDESCRIPTION, TRACING_SWITCHDESCRIPTION_DEFAULT);
				eventLogEnabled = ReadSetting(_settings, EVENTLOG_ENABLED, EVENTLOG_ENABLED_DEFAULT);
				eventLogMachineName = ReadSetting(_settings, EVENTLOG_MACHINENAME, EVENTLOG_MACHINENAME_DEFAULT);
				eventLogSourceName = ReadSetting(_settings, EVENTLOG_SOURCENAME, EVENTLOG_SOURCENAME_DEFAULT);
				eventLogTraceLevel = ReadSetting(_settings, EVENTLOG_TRACELEVEL, EVENTLOG_TRACELEVEL_DEFAULT);
			}
		}
		public static string ReadSetting(NameValueCollection settings, string key, string defaultValue)
		{
			try 
			{
				object o =settings[key];
				// A missing key gives the default, and so does any exception from the indexer or
				// the cast.
				return  o==null  ?defaultValue:(string)o;
			} 
			catch {  return defaultValue;}
		}

		public static bool ReadSetting(NameValueCollection settings, string key, bool defaultValue)
		{
			try 
			{ 
				object o =settings[key];
				// Convert.ToBoolean accepts only "true" or "false" in any case. A value such as
				// "1" or "yes" throws FormatException, so the default is returned.
				return  o ==null ?defaultValue: Convert.ToBoolean((string)o); 
			} 
			catch {  return defaultValue;}
		}

		public static int ReadSetting(NameValueCollection settings, string key, int defaultValue)
		{
			try 
			{ 
				 object o =settings[key];
				// Non-numeric or out-of-range text throws inside Convert.ToInt32 and falls back to
				// the default.
				return  o ==null ?defaultValue: Convert.ToInt32((string)o); 
			} 
			catch {  return defaultValue;}
		}

		public static TraceLevel ReadSetting(NameValueCollection settings, string key, TraceLevel defaultValue)
		{
			try 
			{ 
				object o =settings[key];
				// The level must be written as a number, for example "3" for TraceLevel.Info. A
				// name such as "Info" fails to parse and gives the default. An unlisted number
				// such as "9" is cast to the enum without any check.
				return  (TraceLevel) (o ==null ?(int)defaultValue: Convert.ToInt32((string)o)); 
			} 
			catch {  return defaultValue;}
		}


		// Diagnostic properties

		public static bool TracingEnabled { get { return tracingEnabled; } }
        public static string TracingTraceFile 
        { 
            get 
            {
                // Everything from the first dot onward is cut off and written back into the field,
                // so the change is permanent. For example, "~/logs/app.log" becomes "~/logs/app".
                // A dot at index 0, as in "./log", is left alone.
                if (tracingTraceFile.IndexOf('.') > 0)
                {
                    tracingTraceFile = tracingTraceFile.Substring(0, tracingTraceFile.IndexOf('.'));
                }
                return tracingTraceFile;
            } 
        }
		public static TraceLevel TracingTraceLevel { get { return tracingTraceLevel; } }
		public static string TracingSwitchName { get { return tracingSwitchName; } }
		public static string TracingSwitchDescription { get { return tracingSwitchDescription; } }
		public static bool EventLogEnabled { get { return eventLogEnabled; } }
		public static string EventLogMachineName { get { return eventLogMachineName; } }
		public static string EventLogSourceName { get { return eventLogSourceName; } }
		public static TraceLevel EventLogTraceLevel { get { return eventLogTraceLevel; } }
	}
}
