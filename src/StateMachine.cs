// Runs an owner's current state and its global state every Update. ChangeState exits the old state
// and enters the new one; NextState is set before the old state's Exit runs, so Exit can see where
// the machine is going.
public class StateMachine<T>
{
    private T m_Owner;

    private State<T> m_CurrentState;
    private State<T> m_PreviousState;
    private State<T> m_NextState;
    private State<T> m_GlobalState;

    public StateMachine(T owner)
    {
        m_Owner = owner;
    }

    public State<T> CurrentState
    {
        get { return m_CurrentState; }
    }

    public State<T> NextState
    {
        get { return m_NextState; }
    }

    // Sets the state without calling Enter, for the first state of a new machine.
    public void SetCurrentState(State<T> s)
    {
        m_CurrentState = s;
    }

    public void SetGlobalState(State<T> s)
    {
        m_GlobalState = s;
    }

    public void Update()
    {
        if (m_GlobalState != null)
        {
            m_GlobalState.Execute(m_Owner);
        }
        if (m_CurrentState != null)
        {
            m_CurrentState.Execute(m_Owner);
        }
    }

    // The current state gets the message first; the global state only sees it when the current
    // state returns false.
    public bool HandleMessage(Telegram msg)
    {
        if (m_CurrentState != null && m_CurrentState.OnMessage(m_Owner, msg))
        {
            return true;
        }
        if (m_GlobalState != null && m_GlobalState.OnMessage(m_Owner, msg))
        {
            return true;
        }
        return false;
    }

    public void ChangeState(State<T> newState)
    {
        m_NextState = newState;
        m_PreviousState = m_CurrentState;
        if (m_CurrentState != null)
        {
            m_CurrentState.Exit(m_Owner);
        }
        m_CurrentState = newState;
        if (m_CurrentState != null)
        {
            m_CurrentState.Enter(m_Owner);
        }
    }

    public void RevertToPreviousState()
    {
        ChangeState(m_PreviousState);
    }
}
