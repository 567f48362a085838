// Stand-in for the ByteDance Union ad SDK: RewardVideoAd and its listener interfaces.
namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(RewardVideoAd ad);

        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();

        void OnAdClose();

        void OnVideoComplete();

        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    /// <summary>
    /// A loaded reward video. Shown, it plays to the end: shown, complete, reward verified, closed.
    /// </summary>
    public sealed class RewardVideoAd
    {
        private IRewardAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;

        internal RewardVideoAd()
        {
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
            downloadListener = listener;
        }

        public void ShowRewardVideoAd()
        {
            var listener = interactionListener;
            UnityDispatcher.PostSteps(listener.OnAdShow,
                () =>
                {
                    listener.OnVideoComplete();
                    listener.OnRewardVerify(true, 0, string.Empty);
                },
                listener.OnAdClose);
        }
    }
}
