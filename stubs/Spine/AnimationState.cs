// Stand-in for the Spine runtime (namespace Spine): an AnimationState keeping an entry for each track set.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry();
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }
    }
}
