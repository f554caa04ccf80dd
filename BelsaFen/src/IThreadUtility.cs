/*
 * Declares a check of whether the caller is running on the main thread.
 */
namespace BelsaFen
{
    public interface IThreadUtility
    {
        bool IsMainThread();
    }
}
