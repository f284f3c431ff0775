// Group 4 weapon: a group 2 weapon, which once opened turns each frame to face the player. Boss7
// turns its collider off again right after opening.
public class Boss7_Weapon4 : Boss7_Weapon2
{
}
