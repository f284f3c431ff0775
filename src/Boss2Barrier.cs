// A stage-two barrier of Boss2: a part with HP of its own and no gun. Boss2 activates it and hides
// its image when it is destroyed.
public class Boss2Barrier : MainPart
{
}
