// Stand-in for the maker's IModuleContext (DalleMex.Common), a context the application builds and runs.
namespace DalleMex.Common
{
    public interface IModuleContext : System.IDisposable
    {
        void Initialize();
    }
}
