// A part's image is a static sprite or a spine skeleton.
public enum SpriteType
{
    STATIC,
    SPINE
}

// A spine image is driven by a SkeletonAnimation or by a SkeletonAnimator.
public enum SpineType
{
    SKELETON_ANIMATION,
    SKELETON_ANIMATOR
}

// Callbacks PartSprite passes on from the spine animation state.
public delegate void AnimationCompletedCallback(Spine.TrackEntry trackEntry);

public delegate void AnimationEventCallback(Spine.TrackEntry trackEntry, Spine.Event e);
