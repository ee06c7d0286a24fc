/// <summary>
/// Byte-backed network error codes, with None at 0 and Stopped at 8.
/// </summary>
public enum YJNetError : byte
{
	None,
	BadRpcHandler,
	BadSocket,
	ConnectError,
	SocketSelectError,
	SocketReadError,
	SocketWriteError,
	UnknownError,
	Stopped,
}
