// Stand-in for the maker's ModuleContext<TApplication> (DalleMex.Common), the base of the game's contexts.
namespace DalleMex.Common
{
    public abstract class ModuleContext<TApplication> : IModuleContext where TApplication : ApplicationContextComponent
    {
        public EventAggregator EventAggregator { get; } = new EventAggregator();

        public TApplication CommonApplication => ApplicationContextComponent.Current as TApplication;

        public void Initialize()
        {
            Init();
        }

        protected abstract void Init();

        public abstract void Dispose();
    }
}
