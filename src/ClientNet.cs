/*
 * A TCP client: connects to a host and port and sends bytes to it.
 */
using System.Net.Sockets;

public class ClientNet
{
    private readonly TcpClient client;

    public ClientNet(string host, int port)
    {
        client = new TcpClient(host, port);
    }

    public void Send(byte[] bytes)
    {
        client.GetStream().Write(bytes, 0, bytes.Length);
    }
}
