// The profile stores the control mode as an int: 0 is touch tracking, 1 is drag.
public enum ControlMode
{
    TRACKING,
    DRAG
}
