// Group 3 weapon: a group 1 weapon, whose opening enables its collider and signals that it is done
// opening.
public class Boss7_Weapon3 : Boss7_Weapon1
{
}
