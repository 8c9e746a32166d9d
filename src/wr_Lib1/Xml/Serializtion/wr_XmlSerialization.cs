/*
 * Wraps XmlSerializer to turn objects into XML strings or files and back. Every method swallows
 * exceptions: deserializers then return a new plain object, SerialString returns an empty string
 * and SerialFile returns false, so callers must check the result's type or value.
 */
using System;

namespace wr_Lib1.Xml.Serializtion
{
	public class wr_XmlSerialization
	{
		public wr_XmlSerialization()
		{
		}
		/// <summary>
		/// cClassName is looked up only in the assembly containing this class and must be
		/// namespace-qualified. An unknown name gives a null type, the serializer constructor
		/// throws, and the plain object comes back.
		/// </summary>
		public object DeserialString(string xData, string cClassName)
		{
			object xObj = new object();
			try
			{
				System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
				System.Type myType = a.GetType(cClassName);
				System.Xml.Serialization.XmlSerializer controlSerializer = new System.Xml.Serialization.XmlSerializer(myType);    
				System.IO.StringReader stringReader = new System.IO.StringReader( xData );
				xObj = controlSerializer.Deserialize(stringReader); 
				stringReader.Close();
			}
			catch
			{
			}
			return xObj;
		}
		/// <summary>
		/// obj only supplies the runtime type; its contents are not read or changed.
		/// </summary>
		public object DeserialString(string xData, object obj)
		{
			object xObj = new object();
			try
			{
				System.Type myType = obj.GetType();
				System.Xml.Serialization.XmlSerializer controlSerializer = new System.Xml.Serialization.XmlSerializer(myType);    
				System.IO.StringReader stringReader = new System.IO.StringReader( xData );
				xObj = controlSerializer.Deserialize(stringReader); 
				stringReader.Close();
			}
			catch
			{
			}
			return xObj;
		}


		public object DeserialFile(string cFile, string cClassName)
		{
			object xObj = new object();
			try
			{
				System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
				System.Type myType = a.GetType(cClassName);
				System.Xml.Serialization.XmlSerializer controlSerializer = new System.Xml.Serialization.XmlSerializer(myType);    
				using (System.IO.StreamReader streamReader = new System.IO.StreamReader( cFile ))
				{
					xObj = controlSerializer.Deserialize(streamReader); 
				}
			}
			catch
			{
			}
			return xObj;
		}
		public object DeserialFile(string cFile, object obj)
		{
			object xObj = new object();
			try
			{
				System.Type myType = obj.GetType();
				System.Xml.Serialization.XmlSerializer controlSerializer = new System.Xml.Serialization.XmlSerializer(myType);    
				using (System.IO.StreamReader streamReader = new System.IO.StreamReader( cFile ))
				{
					xObj = controlSerializer.Deserialize(streamReader); 
				}
			}
			catch
			{
			}
			return xObj;
		}

		/// <summary>
		/// The XML comes from a StringWriter, so its declaration names UTF-16 encoding.
		/// </summary>
		public string SerialString(object obj)
		{
			string xData = "";
			try
			{
				System.Type myType = obj.GetType();
				System.Xml.Serialization.XmlSerializer controlSerializer = new System.Xml.Serialization.XmlSerializer(myType);    
				System.IO.StringWriter stringWriter = new System.IO.StringWriter();
				controlSerializer.Serialize(stringWriter, obj);
				xData = stringWriter.ToString();
				stringWriter.Close();
			}
			catch
			{
			}
			return xData;
		}
		/// <summary>
		/// StreamWriter overwrites cFile; true means serialization finished without an exception.
		/// </summary>
		public bool SerialFile(string cFile, object obj)
		{
			bool lSuccess = false;
			try
			{
				System.Type myType = obj.GetType();
				System.Xml.Serialization.XmlSerializer controlSerializer = new System.Xml.Serialization.XmlSerializer(myType);    
				using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter( cFile ))
				{
					controlSerializer.Serialize(streamWriter, obj);
				}
				lSuccess = true;
			}
			catch
			{
			}
			return lSuccess;
		}
	}
}
