using Game.Behaviour.UI;

namespace Game.Presentation.UI.Popups.EmptyPopup
{
    /// <summary>
    /// A popup with nothing but its close button.
    /// </summary>
    public class EmptyPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public void Init()
        {
        }
    }
}
