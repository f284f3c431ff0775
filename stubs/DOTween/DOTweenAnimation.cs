// Stand-in for DOTween's animation component (DG.Tweening): one configured transform tween, played or paused by its object.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        Rotate,
        Scale
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public string id;
        public Vector3 endValueV3;
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType;
        public Ease easeType = Ease.OutQuad;
        public bool autoPlay = true;

        [System.NonSerialized]
        bool created;

        void Start()
        {
            Create();
        }

        public void DOPlay()
        {
            Create();
            DOTween.Play(gameObject);
        }

        public void DOPause()
        {
            Create();
            DOTween.Pause(gameObject);
        }

        void Create()
        {
            if (created)
            {
                return;
            }
            created = true;
            Tween tween;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    tween = transform.DOMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Rotate:
                    tween = transform.DORotate(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Scale:
                    tween = transform.DOScale(endValueV3, duration);
                    break;
                // Any other type builds no tween at all; DOTween's own component offers many more
                // animation kinds, such as fades and colour changes.
                default:
                    return;
            }
            tween.target = gameObject;
            tween.id = string.IsNullOrEmpty(id) ? null : id;
            tween.SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType);
            tween.playing = autoPlay;
        }
    }
}
