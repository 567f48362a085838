// Stand-in for the ByteDance Union ad SDK: FullScreenVideoAd and its listener interfaces.
namespace ByteDance.Union
{
    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);

        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);

        void OnFullScreenVideoCached();
    }

    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();

        void OnAdClose();

        void OnVideoComplete();
    }

    /// <summary>
    /// A loaded full-screen video. Shown, it plays to the end: shown, complete, closed.
    /// </summary>
    public sealed class FullScreenVideoAd
    {
        private IFullScreenVideoAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;

        internal FullScreenVideoAd()
        {
        }

        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
            downloadListener = listener;
        }

        public void ShowFullScreenVideoAd()
        {
            var listener = interactionListener;
            UnityDispatcher.PostSteps(listener.OnAdShow, listener.OnVideoComplete, listener.OnAdClose);
        }
    }
}
