// Stand-in for the Spine runtime (a renderer): the skeleton keeps the skin it shows.
namespace Spine
{
    public class Skeleton
    {
        public string Skin { get; private set; } = "default";

        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : UnityEngine.Behaviour
    {
        public Skeleton skeleton = new Skeleton();
    }
}
