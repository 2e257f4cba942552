// Stand-in for the Spine runtime (namespace Spine): an AnimationState that takes the game's calls; nothing is drawn
// and nothing reads the tracks back.
namespace Spine
{
    public class TrackEntry
    {
    }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry();
        }

        public void ClearTrack(int trackIndex)
        {
        }

        public void ClearTracks()
        {
        }
    }
}
