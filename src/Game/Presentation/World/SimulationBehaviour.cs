/*
 * Each frame it opens the options popup on Escape and advances the warehouse simulation. It saves
 * the model and PlayerPrefs when the app loses focus or quits.
 */
using Game.Model;
using Game.Presentation.Managers;
using DalleMex.Common;
using DalleMex.PopupController;
using UnityEngine;

namespace Game.Presentation.World
{
    public class SimulationBehaviour : PixelUnityBehavior<PresentationContext>
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Context.PopupManager.Open<Behaviour.UI.Popups.OptionsPopup.OptionsPopupBehaviour>().Init(null);
            }

            // The null-conditional calls skip simulation until the context's GameModel and its
            // warehouse model exist.
            Context.GameModel?.WarehouseModel?.Simulate();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus) {
                // Saving on focus loss as well as on quit keeps stored state current whenever the
                // app is backgrounded.
                Context.GameModel.SaveModel();
                PlayerPrefs.Save();
            }
        }

        private void OnApplicationQuit()
        {
            Context.GameModel.SaveModel();
            PlayerPrefs.Save();
        }
    }
}
