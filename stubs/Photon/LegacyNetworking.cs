// Stand-in for the engine's legacy networking enums (UnityEngine) that the network scripts name in message handlers.
namespace UnityEngine
{
    public enum NetworkDisconnection
    {
        LostConnection,
        Disconnected
    }

    public enum NetworkConnectionError
    {
        NoError,
        ConnectionFailed
    }
}
