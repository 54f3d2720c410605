// Stand-in for Spine's runtime (Spine, Spine.Unity), which no registry serves: a SkeletonGraphic only
// keeps the animation set on its AnimationState and its timeScale; nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public string animationName { get; private set; }

        public void SetAnimation(int trackIndex, string animationName, bool loop) => this.animationName = animationName;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : Component
    {
        public float timeScale = 1;

        public AnimationState AnimationState { get; } = new AnimationState();
    }
}
