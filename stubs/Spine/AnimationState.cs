// Stand-in for the Spine runtime's animation state (Spine): tracks of named animations that complete after a fixed duration.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        /// <summary>
        /// Every animation lasts one second here; the runtime takes each animation's own length
        /// from its skeleton data.
        /// </summary>
        internal const float DefaultDuration = 1f;

        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;
        /// <summary>
        /// Never raised here; the runtime raises it for events keyed in an animation.
        /// </summary>
        public event TrackEntryEventDelegate Event;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        // Ended entries wait here while an End handler runs, as the library queues its events.
        readonly Queue<TrackEntry> ended = new Queue<TrackEntry>();
        bool draining;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry();
            entry.trackIndex = trackIndex;
            entry.animationName = animationName;
            entry.loop = loop;
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            // The replaced entry ends once the new one holds the track.
            TrackEntry replaced = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (replaced != null)
            {
                RaiseEnd(replaced);
            }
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
            RaiseEnd(entry);
        }

        void RaiseEnd(TrackEntry entry)
        {
            ended.Enqueue(entry);
            if (draining)
            {
                return;
            }
            draining = true;
            while (ended.Count > 0)
            {
                TrackEntry next = ended.Dequeue();
                if (End != null)
                {
                    End(next);
                }
            }
            draining = false;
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
                        // Here a non-looping entry leaves its track and raises End after one pass;
                        // the runtime keeps it on the track, holding the last frame, until it is
                        // replaced or cleared.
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
