using System.Collections.Generic;
using ApplicationNamespace;
using DalleMex.Common;
using Game.Model;
using Game.Presentation;
using TS2Application.Networking;

/// <summary>
/// The application component on the application prefab. It builds the game's contexts and, once
/// they are initialised, starts the app state machine that loads the scenes.
/// </summary>
public class AFKTrain : ApplicationContextComponent
{
    public AppConfig AppConfig { get; private set; }

    private AppStateManager _appStateManager;

    /// <summary>
    /// The model comes first: the presentation and main contexts fetch it in their Init.
    /// </summary>
    protected override IEnumerable<IModuleContext> CreateContexts()
    {
        AppConfig = new AppConfig();
        return new IModuleContext[] { new GameModelContext(), new PresentationContext(), new MainContext() };
    }

    protected override void OnContextsInitialized()
    {
        _appStateManager = new AppStateManager(GetContext<MainContext>(), GetContext<PresentationContext>());
    }
}
