// Stand-in for the ByteDance Union ad SDK: the download and dislike listener interfaces.
namespace ByteDance.Union
{
    public interface IAppDownloadListener
    {
    }

    public interface IDislikeInteractionListener
    {
        void OnSelected(int position, string value);

        void OnCancel();
    }
}
