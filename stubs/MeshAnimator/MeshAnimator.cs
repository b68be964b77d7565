// Stand-in for FSG's MeshAnimator component, written for this project's callers: it only keeps the name playing.
using UnityEngine;

namespace FSG.MeshAnimator
{
    public class MeshAnimator : MonoBehaviour
    {
        public string currentAnimation { get; private set; }

        public void Play(string animationName)
        {
            currentAnimation = animationName;
        }
    }
}
