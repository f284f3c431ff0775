// States only a Fighter uses; they cast the owner, like Boss3MissileState.

// The player steers the fighter.
public class FighterInControlState : State<Character>
{
    /// <summary>
    /// A single shared instance, created on first use; it has no instance fields, so all
    /// per-fighter data stays on the Fighter.
    /// </summary>
    private static FighterInControlState m_Instance = null;

    public static FighterInControlState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new FighterInControlState();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Each hook casts the owner to Fighter, so putting any other Character into this state throws
    /// InvalidCastException.
    /// </summary>
    public override void Enter(Character go)
    {
        ((Fighter)go).OnStartInControll();
    }

    /// <summary>
    /// Called on each Execute of the owning state machine, so the per-frame steering work happens
    /// in the fighter.
    /// </summary>
    public override void Execute(Character go)
    {
        ((Fighter)go).OnInControlling();
    }

    public override void Exit(Character go)
    {
        ((Fighter)go).OnExitInControl();
    }

    /// <summary>
    /// Returns false for every telegram, so no message is handled in this state.
    /// </summary>
    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}

// After a win the fighter waits, then flies out upward.
public class FighterWinState : State<Character>
{
    private static FighterWinState m_Instance = null;

    public static FighterWinState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new FighterWinState();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// The waiting and the flight out happen in the fighter's OnStartWin, OnWinning and OnExitWin;
    /// this state only forwards to them.
    /// </summary>
    public override void Enter(Character go)
    {
        ((Fighter)go).OnStartWin();
    }

    public override void Execute(Character go)
    {
        ((Fighter)go).OnWinning();
    }

    public override void Exit(Character go)
    {
        ((Fighter)go).OnExitWin();
    }

    /// <summary>
    /// Messages are ignored while winning as well.
    /// </summary>
    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
