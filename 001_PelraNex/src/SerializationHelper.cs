/*
 * Reads an object of a given type from an XML file, or writes an object to one, using
 * XmlSerializer. In both directions the file stream is closed whether or not serialization
 * succeeds.
 */
using System;
using System.Web;
using System.IO;
using System.Xml.Serialization;

namespace PelraNex
{
	/// <summary>
	/// Summary description for SerializationHelper.
	/// </summary>
	public class SerializationHelper
	{
		public SerializationHelper()
		{
		}

		#region helper

		public static object Load(Type type, string filename)
		{
			FileStream stream=null;
			
			try
			{
				// The file is opened read-only while others may still read or write it, and a
				// missing file makes the open fail.
				stream = new FileStream(filename,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
				XmlSerializer serializer = new XmlSerializer(type);
				return serializer.Deserialize(stream);
			}
			catch (Exception e)
			{
                throw e;
			}
			finally
			{

				if (stream!=null)
					stream.Close();
			}
		}
		
		
		public static void Save(object obj,string filename)
		{
			FileStream stream=null;
			try
			{
				
				// FileMode.Create replaces any existing file, and the serializer is built for the
				// object's runtime type.
				stream = new FileStream(filename,FileMode.Create,FileAccess.Write,FileShare.ReadWrite);
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				serializer.Serialize(stream,obj);
			}
			catch (Exception e)
			{
                throw e;
			}
			finally
			{

				if (stream!=null)
					stream.Close();
			}
		}

		#endregion

	}
}
