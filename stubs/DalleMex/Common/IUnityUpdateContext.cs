// Stand-in for the maker's IUnityUpdateContext (DalleMex.Common), a context the application ticks every frame.
namespace DalleMex.Common
{
    public interface IUnityUpdateContext
    {
        void TickUpdate();
    }
}
