/*
 * Writes and reads objects as XML through DataContractSerializer, rejecting types without
 * [DataContract] up front. Any failure during writing or reading is logged through Logger and then
 * rethrown.
 */
using CalvoMex.Debugging;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace CalvoMex.Utils
{
    public static class Serialization
    {
        public static void SaveAsXml<T>(T toSerialize, System.IO.Stream toStream)
        {
            // The check is made on the declared T, not on the runtime type of the object passed
            // in.
            if (Attribute.GetCustomAttribute(typeof(T), typeof(DataContractAttribute)) == null)
            {
                throw new Exception("Serialization cannot save as xml an object that does not contain the DataContract attribute.");
            }
            try
            {
                // Disposing the writer flushes the XML into the stream; with default settings the
                // stream itself stays open.
                using (XmlWriter writer = XmlWriter.Create(toStream))
                {
                    System.Runtime.Serialization.DataContractSerializer w = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
                    w.WriteObject(writer, toSerialize);
                }
            }
            catch (System.IO.IOException ex)
            {
                // IOException and every other exception get the same treatment: logged as an
                // error, then rethrown to the caller.
                Logger.Log(ex.Message, LogType.Error, ex);
                throw ex;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message, LogType.Error, ex);
                throw ex;
            }
        }
        public static T LoadFromXml<T>(System.IO.Stream fromStream)
        {
            if (Attribute.GetCustomAttribute(typeof(T), typeof(DataContractAttribute)) == null)
            {
                throw new Exception("Serialization cannot load from xml an object that does not contain the DataContract attribute.");
            }
            T toReturn;
            try
            {
                System.Runtime.Serialization.DataContractSerializer r = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
                // Reading starts at the stream's current position, so a stream that was just
                // written must be rewound first.
                toReturn = (T)r.ReadObject(fromStream);
            }
            catch (System.IO.IOException ex)
            {
                Logger.Log(ex.Message, LogType.Error, ex);
                throw ex;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message, LogType.Error, ex);
                throw ex;
            }
            return toReturn;
        }
    }
}
