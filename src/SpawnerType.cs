// How a spawner releases its enemies: all at once, in a straight line, or along an orbit.
public enum SpawnerType
{
    ONCE,
    STRAIGHT,
    ORBIT
}
