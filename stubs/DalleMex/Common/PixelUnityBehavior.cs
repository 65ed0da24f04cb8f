// Stand-in for the maker's PixelUnityBehavior<TContext> (DalleMex.Common): a MonoBehaviour that reaches a context of the running application.
namespace DalleMex.Common
{
    public class PixelUnityBehavior<TContext> : UnityEngine.MonoBehaviour where TContext : class, IModuleContext
    {
        /// <summary>
        /// Null while no application is running.
        /// </summary>
        public TContext Context => ApplicationContextComponent.Current?.GetContext<TContext>();
    }
}
