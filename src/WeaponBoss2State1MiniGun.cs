// Stage-one mini gun of Boss2; Boss2 makes it face the player and fires it.
public class WeaponBoss2State1MiniGun : MainPart
{
}
