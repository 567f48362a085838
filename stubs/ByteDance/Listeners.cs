// Stand-in for the ByteDance Union ad SDK: the download and dislike listener interfaces.
namespace ByteDance.Union
{
    public interface IAppDownloadListener
    {
        void OnIdle();

        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFinished(long totalBytes, string fileName, string appName);

        void OnInstalled(string fileName, string appName);
    }

    public interface IDislikeInteractionListener
    {
        void OnSelected(int position, string value);

        void OnCancel();
    }
}
