namespace Game.Presentation.Managers
{
    /// <summary>
    /// The ad manager of the presentation context. Nothing asks it for ads yet, so it holds no
    /// ad state.
    /// </summary>
    public class IronSourceAdManager : IAdManager
    {
        private readonly PresentationContext _context;

        public IronSourceAdManager(PresentationContext context)
        {
            _context = context;
        }

        public void Dispose()
        {
        }
    }
}
