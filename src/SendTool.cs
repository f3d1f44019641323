/*
 * Sends a message over a given ClientNet through one lazily created shared instance: it wraps the
 * message in a SocketModel, encodes it, then adds length encoding.
 */
using UnityEngine;

public class SendTool
{
    private static SendTool _instance;
    public static SendTool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SendTool();
            }
            return _instance;
        }
    }

    public void Send(ClientNet net, byte type, int area, int command, object message)
    {
        SocketModel model = new SocketModel(type, area, command, message);
        byte[] bytes = EncodingTool.Instance.SocketModelEncode(model);
        // The length step wraps the already encoded model bytes, so the two encoding steps must
        // keep this order.
        bytes = EncodingTool.Instance.LengthEncode(bytes);
        net.Send(bytes);
    }
}
