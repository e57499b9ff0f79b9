/*
 * XML helpers built on XmlSerializer for type T. ConvertToXml and ConvertToObject return null or
 * default(T) on any failure, while CreateObjectFromXML lets deserialization exceptions reach the
 * caller. Both deserializers read through settings that prohibit DTDs and resolve no external
 * resources.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace IXVEVO.TALSALIA.TS.CMN
{
	public static class Utility
	{
		public static string ConvertToXml<T>(T obj)
		{
			// Null input yields null, and so does any serialization error, such as a type that
			// XmlSerializer cannot handle.
			if (obj != null)
			{
                try
                {
                    using (System.IO.StringWriter sww = new System.IO.StringWriter())
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        serializer.Serialize(sww, obj); 
                        return sww.ToString();
                    }
                }
                catch (Exception)
                {
                }
			}

			return null;
		}

        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // With Prohibit, a document that contains a DTD fails with an exception, and the null
            // resolver stops external references from being fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// used to deserialize an object of  type T
        /// </summary>
		public static T CreateObjectFromXML<T>(string xmlData)
        {
            T retData;
            retData = default(T);

			// Null or empty text returns default(T) without creating a serializer.
			if(!string.IsNullOrEmpty(xmlData))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				using (System.IO.StringReader deserialReader = new System.IO.StringReader(xmlData))
				using (XmlReader xmlReader = XmlReader.Create(deserialReader, CreateSafeReaderSettings()))
				{
					retData = (T)serializer.Deserialize(xmlReader);
				}
			}
			return retData;
		}

        public static T ConvertToObject<T>(string xmlData)
        {
            T retData;
            retData = default(T);

            if (!string.IsNullOrEmpty(xmlData))
            {
                // As a quick pre-check, the text must contain T's simple type name somewhere: for
                // a T named Order it must contain "Order". For a generic T the name carries a
                // backtick and an arity, such as List`1, so the ArrayOfInt output that
                // ConvertToXml gives for a List<int> fails this check.
                if (xmlData.Contains(typeof(T).Name))
                {
                    try
                    {
                        using (System.IO.StringReader readerPtr = new System.IO.StringReader(xmlData))
                        using (XmlReader xmlReader = XmlReader.Create(readerPtr, CreateSafeReaderSettings()))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(T));
                            retData = (T)serializer.Deserialize(xmlReader);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return retData;
        }
	}
}
