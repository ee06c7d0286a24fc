/// <summary>
/// Handed to YJNetManager.InitTcpClient by whoever opens the TCP connection. It receives the body of
/// each framed message and the error that stops the connection.
/// </summary>
public abstract class YJRpcHandler {

    public abstract void OnCall(byte[] body);

    public abstract void OnNetError(YJNetError error);

}
