/*
 * Keeps a pausable game clock as a singleton. Update measures the time since the previous frame
 * and counts frames only while not paused, and DeltaTime reports 0 during a pause.
 * Boos7ShotPatern1 uses FrameCount as its wave phase, so pausing freezes that sway.
 */
using UnityEngine;

public class UbhTimer : UbhSingletonMonoBehavior<UbhTimer>
{
    private float _LastTime;
    private float _DeltaTime;
    private float _FrameCount;
    private bool _Pausing;

    public float DeltaTime
    {
        get { return _Pausing ? 0.0f : _DeltaTime; }
    }

    public float FrameCount { get { return _FrameCount; } }

    protected override void Awake()
    {
        _LastTime = Time.time;
        base.Awake();
    }

    private void Update()
    {
        float _CurrentTime = Time.time;
        _DeltaTime = _CurrentTime - _LastTime;
        _LastTime = _CurrentTime;

        if (!_Pausing)
        {
            _FrameCount++;
        }
    }

    public void Pause()
    {
        _Pausing = true;
    }

    public void Resume()
    {
        _Pausing = false;

        // resume時にdelta timeが大きくなりすぎないようにする
        _LastTime = Time.time;
    }
}
