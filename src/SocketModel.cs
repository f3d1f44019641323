/*
 * Holds one message envelope: a type byte, an area and a command that route it, and an untyped
 * body; LitJson uses the empty constructor when parsing replies.
 */
using UnityEngine;

public class SocketModel
{
    //消息类型
    public byte type;
    //区域
    public int area;
    //命令
    public int command;
    //消息
    public object message;

    public SocketModel()
    {
    }

    public SocketModel(byte type, int area, int command, object message)
    {
        this.type = type;
        this.area = area;
        this.command = command;
        this.message = message;
    }
}
