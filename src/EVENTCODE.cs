// Photon event codes of the endless PvP race. Code 1 is the room's start-game event and 101/102 are
// the boss event's, so these stay clear of them.
public enum EVENTCODE : byte
{
    FIRSTWAVE = 2,
    PVP_WARNING = 3,
    PVP_NEXTWORLD = 5
}
