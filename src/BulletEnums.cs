// A CHASER bullet homes on the nearest target when fired; a STRAIGHT one keeps its heading.
public enum BulletType
{
    STRAIGHT,
    CHASER
}

// Indexes Bullet_7's shape textures, so the order is the texture order.
public enum BulletShape
{
    CIRCLE,
    SQUARE
}

// How a BulletExplode bursts; SpiralMultiExplode starts no burst.
public enum BulletExplodeType
{
    CircleExplode,
    SpiraExplode,
    SpiralMultiExplode,
    RandomExplode,
    PaintExplode
}

// Indexes GameData's explosion colours, which follow the bullet colour milestones 0 to 5.
public enum BulletExplosionColor
{
    NORMAL,
    BLUE,
    YELLOW,
    GREEN,
    PURPLE,
    PINK
}
