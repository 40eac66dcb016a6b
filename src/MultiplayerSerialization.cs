using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

/// <summary>
/// Turns [Serializable] objects (a MyCar, the whole SavedProperties) into strings and back with
/// the DataContractSerializer, which fills every field, private ones included, and needs no
/// parameterless constructor. Serialize gives XML text; SerializeBinary gives base64 of the
/// binary XML bytes, the same bytes SaveManager writes to the save file.
/// </summary>
public static class MultiplayerSerialization
{
    public static string Serialize(object data)
    {
        if (data == null)
        {
            return null;
        }

        DataContractSerializer serializer = new DataContractSerializer(data.GetType());
        StringBuilder text = new StringBuilder();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            serializer.WriteObject(writer, data);
        }
        return text.ToString();
    }

    public static T Deserialize<T>(string text)
    {
        if (text == null)
        {
            return default(T);
        }

        DataContractSerializer serializer = new DataContractSerializer(typeof(T));
        using (XmlReader reader = XmlReader.Create(new StringReader(text)))
        {
            return (T)serializer.ReadObject(reader);
        }
    }

    public static string SerializeBinary<T>(T data)
    {
        if (data == null)
        {
            return null;
        }
        return Convert.ToBase64String(ToBytes(data));
    }

    public static T DeserializeBinary<T>(string text)
    {
        if (text == null)
        {
            return default(T);
        }
        return FromBytes<T>(Convert.FromBase64String(text));
    }

    /// <summary>
    /// Binary XML of data, written as type T so FromBytes&lt;T&gt; reads it back.
    /// </summary>
    public static byte[] ToBytes<T>(T data)
    {
        DataContractSerializer serializer = new DataContractSerializer(typeof(T));
        using (MemoryStream stream = new MemoryStream())
        {
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                serializer.WriteObject(writer, data);
            }
            return stream.ToArray();
        }
    }

    public static T FromBytes<T>(byte[] bytes)
    {
        DataContractSerializer serializer = new DataContractSerializer(typeof(T));
        using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(bytes, XmlDictionaryReaderQuotas.Max))
        {
            return (T)serializer.ReadObject(reader);
        }
    }
}
