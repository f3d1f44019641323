/*
 * Encodes socket models for SendTool: the type byte, the area and the command as 4-byte integers,
 * then the message as LitJson JSON in UTF-8; LengthEncode puts a 4-byte length before the bytes.
 */
using System.IO;
using System.Text;
using LitJson;

public class EncodingTool
{
    private static EncodingTool _instance;
    public static EncodingTool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EncodingTool();
            }
            return _instance;
        }
    }

    public byte[] SocketModelEncode(SocketModel model)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(model.type);
        writer.Write(model.area);
        writer.Write(model.command);
        writer.Write(Encoding.UTF8.GetBytes(JsonMapper.ToJson(model.message)));
        return stream.ToArray();
    }

    public byte[] LengthEncode(byte[] bytes)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(bytes.Length);
        writer.Write(bytes);
        return stream.ToArray();
    }
}
