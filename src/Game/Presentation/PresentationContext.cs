/*
 * Holds the presentation-layer services, which the constructor builds once, and the game model
 * context. GameModel is fetched only in Init, so it stays null until Init has run. Dispose closes
 * all popups and then disposes the ad manager.
 */
using Game.Model;
using Game.Presentation.Managers;
using DalleMex.Common;
using DalleMex.PopupController;
using TS2Application.Asset;
using TS2Application.Presentation;

namespace Game.Presentation
{
    public class PresentationContext : ModuleContext<AFKTrain>
    {
        public readonly IAdManager AdManager;
        public readonly AssetManager AssetManager;
        public readonly PopupManager PopupManager;
        public readonly SoundManager SoundManager;
        public readonly MusicManager MusicManager;
        public readonly PaymentManager PaymentManager;
        public readonly InputManager InputManager;


        public IGameModelContext GameModel { get; private set; }

        public PresentationContext()
        {
            AdManager = new IronSourceAdManager(this);
            AssetManager = new AssetManager(this);
            PopupManager = new PopupManager();
            SoundManager = new SoundManager(this);
            MusicManager = new MusicManager(this);
            PaymentManager = new PaymentManager(this);
            InputManager = new InputManager(this);
        }

        /// <summary>
        /// GameModel is looked up from the application's context registry here rather than in the
        /// constructor, so services built there cannot reach it during construction.
        /// </summary>
        protected override void Init()
        {
            GameModel = CommonApplication.GetContext<GameModelContext>();
        }

        public override void Dispose()
        {
            // Any exception from closing popups or disposing the ad manager is caught and
            // discarded. If CloseAll throws, AdManager.Dispose is not reached.
            try {
                PopupManager.CloseAll();
                AdManager.Dispose();
            }
            catch (System.Exception) {
            }
        }
    }
}
