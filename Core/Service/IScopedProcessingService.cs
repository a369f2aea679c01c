/*
 * Contract for a service whose single method performs its work synchronously.
 */
namespace Core.Service
{
    public interface IScopedProcessingService
    {
        void DoWork();
    }
}
