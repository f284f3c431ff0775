// Stand-in for the Spine runtime's engine components (Spine.Unity): skeleton holders whose animation state advances each frame.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        /// <summary>
        /// The arguments are dropped here; the runtime keeps them for its inspector's animation
        /// picker.
        /// </summary>
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true)
        {
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        [SerializeField]
        string _animationName;

        [NonSerialized]
        public AnimationState state;
        [NonSerialized]
        public Skeleton skeleton;

        public string AnimationName
        {
            get
            {
                TrackEntry entry = state == null ? null : state.GetCurrent(0);
                return entry == null ? null : entry.animationName;
            }
            set
            {
                TrackEntry entry = state == null ? null : state.GetCurrent(0);
                if (entry != null && entry.animationName == value && entry.loop == loop)
                {
                    return;
                }
                _animationName = value;
                if (state == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        void Awake()
        {
            // Both objects are built empty here, while the runtime builds them from the skeleton
            // data asset.
            skeleton = new Skeleton();
            state = new AnimationState();
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class SkeletonGraphic : MonoBehaviour
    {
        public string startingAnimation;
        public bool startingLoop;

        public AnimationState AnimationState { get; private set; }
        public Skeleton Skeleton { get; private set; }

        void Awake()
        {
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            // Without overwrite, a second call keeps the existing state and skeleton.
            if (AnimationState != null && !overwrite)
            {
                return;
            }
            Skeleton = new Skeleton();
            AnimationState = new AnimationState();
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                AnimationState.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    [RequireComponent(typeof(MeshRenderer), typeof(Animator))]
    public class SkeletonAnimator : MonoBehaviour
    {
        /// <summary>
        /// Nothing drives this skeleton here; the runtime poses it from the Animator each frame.
        /// </summary>
        [NonSerialized]
        public Skeleton skeleton = new Skeleton();
    }
}
