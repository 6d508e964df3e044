/*
 * Converts objects to BinaryFormatter bytes, returned either as a raw byte array or as a Base64
 * string, and reads them back with a cast to the requested type. UData_Hero uses the string pair:
 * its Base64 text is encrypted before being stored in PlayerPrefs, and decrypted before being read
 * back.
 */
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class Serializer
{
    public static string ObjectToStringSerialize(object obj)
    {
        using (var memoryStream = new MemoryStream())
        {
            BinaryFormatter formatter1 = new BinaryFormatter();        //Binary Serialize를 위해서 필요한 객체    
            // The whole object graph must be serializable; a type in it that is not marked
            // Serializable makes Serialize throw.
            formatter1.Serialize(memoryStream, obj);
            memoryStream.Flush();
            memoryStream.Position = 0;
            return System.Convert.ToBase64String(memoryStream.ToArray());
        }
    }

    public static byte[] ObjectToByteArraySerialize(object obj)
    {
        using (var memoryStream = new MemoryStream())
        {
            BinaryFormatter formatter1 = new BinaryFormatter();        //Binary Serialize를 위해서 필요한 객체    
            formatter1.Serialize(memoryStream, obj);
            memoryStream.Flush();
            memoryStream.Position = 0;
            return memoryStream.ToArray();
        }
    }

    /// <summary>
    /// The text is the Base64 made by ObjectToStringSerialize. Null or empty input returns
    /// default(T), and text that is not valid Base64 throws from FromBase64String.
    /// </summary>
    public static T Deserialize<T>(string xmlText)
    {
        if (xmlText != null && xmlText != string.Empty)
        {
            byte[] temp = System.Convert.FromBase64String(xmlText);
            using (var memoryStream = new MemoryStream(temp))
            {
                BinaryFormatter formatter2 = new BinaryFormatter();
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                // The cast throws InvalidCastException if the stored object is not a T.
                return (T)formatter2.Deserialize(memoryStream);
            }
        }
        return default(T);
    }
    /// <summary>
    /// Unlike the string overload, there is no empty-input check here, so deserialization is always
    /// attempted.
    /// </summary>
    public static T Deserialize<T>(byte[] byteData)
    {
        using (var memoryStream = new MemoryStream(byteData))
        {
            BinaryFormatter formatter2 = new BinaryFormatter();
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            return (T)formatter2.Deserialize(memoryStream);
        }
    }


}
