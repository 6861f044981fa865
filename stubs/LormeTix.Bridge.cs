// Stand-in for the maker's ad bridge. There is no ad network here: a rewarded ad counts as
// watched to its end, so its reward event is invoked and the call returns true.
using UnityEngine.Events;

namespace LormeTix.Bridge
{
    public class BridgeController
    {
        public static BridgeController instance = new BridgeController();

        public bool ShowRewardedAd(UnityEvent onReward, UnityEvent onFail)
        {
            onReward.Invoke();
            return true;
        }
    }
}
