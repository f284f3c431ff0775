// Stand-in for the Spine runtime's animation state (Spine): tracks of named animations that complete after a fixed duration.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        internal const float DefaultDuration = 1f;

        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;
        public event TrackEntryEventDelegate Event;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            ClearTrack(trackIndex);
            TrackEntry entry = new TrackEntry();
            entry.trackIndex = trackIndex;
            entry.animationName = animationName;
            entry.loop = loop;
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count || tracks[trackIndex] == null)
            {
                return;
            }
            TrackEntry entry = tracks[trackIndex];
            tracks[trackIndex] = null;
            if (End != null)
            {
                End(entry);
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        internal TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                entry.time += delta;
                while (entry.time + 1e-4f >= DefaultDuration && tracks[i] == entry)
                {
                    entry.time -= DefaultDuration;
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                    if (!entry.loop && tracks[i] == entry)
                    {
                        ClearTrack(i);
                    }
                }
            }
        }
    }

    public class TrackEntry
    {
        public int trackIndex;
        internal string animationName;
        internal bool loop;
        internal float time;
    }

    public class Event
    {
    }

    public class Skeleton
    {
        internal string skinName;

        public void SetSkin(string skinName)
        {
            this.skinName = skinName;
        }
    }
}
