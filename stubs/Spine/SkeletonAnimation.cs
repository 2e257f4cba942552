// Stand-in for Spine's Unity runtime (namespace Spine.Unity): the SkeletonAnimation component and its animation state.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        private AnimationState animationState;

        // Each component gets its own state when it wakes, so copies made by Instantiate don't share one.
        public AnimationState state
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new AnimationState();
                }
                return animationState;
            }
        }

        private void Awake()
        {
            animationState = new AnimationState();
        }
    }
}
