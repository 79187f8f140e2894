// Stand-in for Photon's EventData and SendOptions (ExitGames.Client.Photon): an event as it reaches the client.
namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;
        public object CustomData;
    }

    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new SendOptions();
    }
}
