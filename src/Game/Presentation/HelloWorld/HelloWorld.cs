/*
 * A scene component that, on Start, opens the empty popup through the presentation context and
 * initializes it.
 */
using Game.Presentation.UI.Popups.EmptyPopup;
using DalleMex.Common;
using UnityEngine;


namespace Game.Presentation.HelloWorld
{
    public class HelloWorld : PixelUnityBehavior<PresentationContext>
    {
        void Start()
        {
            Context.PopupManager.Open<EmptyPopupBehaviour>().Init();
        }
    }
}
