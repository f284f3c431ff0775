/*
 * Routes movement along a spline orbit: entering calls OnStartMoveBySplineOrbit, each execute
 * calls OnMovingBySplineOrbit, and exiting calls OnEndMoveBySplineOrbit, so the Character can
 * clean up when it leaves the path.
 */
using UnityEngine;

public class CharacterMoveBySplineOrbits : State<Character>
{
    private static CharacterMoveBySplineOrbits m_Instance = null;

    public static CharacterMoveBySplineOrbits Instance
    {
        get
        {
            // A single shared instance, built on first access.
            if (m_Instance == null)
                m_Instance = new CharacterMoveBySplineOrbits ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartMoveBySplineOrbit ();
    }

    public override void Execute(Character go)
    {
        go.OnMovingBySplineOrbit ();
    }

    public override void Exit(Character go)
    {
        go.OnEndMoveBySplineOrbit ();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
