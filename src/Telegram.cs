using UnityEngine;

// Message passed to an IngameObject's HandleMessage and on to its state machine. Sender and
// receiver are entity IDs, -1 when nobody in particular.
public class Telegram
{
    public float DispatchTime;
    public int Sender;
    public int Receiver;
    public MessageTypes msg;
    public object ExtraObject;
    public Vector3 ExtraVector;

    public MessageTypes Msg
    {
        get { return msg; }
    }

    public Telegram(float dispatchTime, int sender, int receiver, MessageTypes message, object extraObject = null, Vector3 extraVector = default(Vector3))
    {
        DispatchTime = dispatchTime;
        Sender = sender;
        Receiver = receiver;
        msg = message;
        ExtraObject = extraObject;
        ExtraVector = extraVector;
    }
}

public enum MessageTypes
{
    Msg_MoveOut,
    Msg_MoveToTarget,
    Msg_Chase,
    Msg_Follow
}
