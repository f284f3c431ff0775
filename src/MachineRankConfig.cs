/*
 * Holds one machine rank: its id, name, target piece count and changed value.
 */
using UnityEngine;

public class MachineRankConfig
{
    public int id;
    public string name;
    public int changedValue;
    public int targetPiece;

    /// <summary>
    /// Note the argument order: the target piece comes before the changed value.
    /// </summary>
    public void Init(int _id,string _name,int _targetPiece,int _changedValue)
    {
        id = _id;
        name = _name;
        targetPiece = _targetPiece;
        changedValue = _changedValue;
    }
}
