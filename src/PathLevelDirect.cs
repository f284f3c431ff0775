/*
 * Reveals a RawImage by widening its UV rect by 0.2 each frame until it reaches WidthTarget. It
 * then raises a static event that every instance shares.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PathLevelDirect : MonoBehaviour
{
    RawImage _RawImage;
    public float WidthTarget;
    bool IsFill;

    public delegate void FillDone();
    public static event FillDone _fillDone;

    float Width;

    void Awake()
    {
        _RawImage = GetComponent<RawImage>();
    }

    public void StartFill()
    {
        IsFill = true;
        Width = 0;
    }
    void Update()
    {
        if (IsFill)
        {
            Width += 0.2f;
            // Clamps to the target before firing, so the last frame shows exactly WidthTarget; a
            // target of 1 takes 5 frames.
            if (Width >= WidthTarget)
            {
                IsFill = false;
                Width = WidthTarget;
                if (_fillDone != null)
                    _fillDone();
            }
            _RawImage.uvRect = new Rect(0, 0, Width, _RawImage.uvRect.height);
            _RawImage.SetNativeSize();
        }
    }
}
