// Stage-two center gun of Boss2; it fires straight down, and its idle animation is set by Boss2.
public class WeaponBoss2BigCenterGun : MainPart
{
}
