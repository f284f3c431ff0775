// Codes of the events that the boss event operator raises to every player in the room.
public static class ClientManager
{
    public enum EventsTransCode
    {
        // The boss is dead or the event was closed.
        DEAD_EVENT = 101,
        // A random player in the room receives a gift; the content is that player's user id.
        REWARDED_EVENT = 102
    }
}
