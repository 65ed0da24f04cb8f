/*
 * Module context for the app. Init configures log stack traces and screen sleep and fetches the
 * game model context. Finish and PostStartInitialization are the hooks AppStateManager calls after
 * the start scene loads and after the game scenes load.
 */
using DalleMex.Common;
using System.Threading.Tasks;
using ApplicationNamespace;
using Game.Model;
using Game.Presentation;

namespace TS2Application.Networking {
    
    public class MainContext : ModuleContext<AFKTrain>, IUnityUpdateContext {

        private GameModelContext _gameModelContext;
        private bool _forceDeviceId = false;
        
        protected override void Init()
        {
            var currentEnv = CommonApplication.AppConfig.GetCurrentEnv();
            
            // Plain Log messages get no stack trace when the environment's logging level is below
            // Error, and script-only traces otherwise.
            UnityEngine.Application.SetStackTraceLogType(UnityEngine.LogType.Log,
                currentEnv.Logging < DalleMex.Libraries.Logging.LogLevel.Error ? UnityEngine.StackTraceLogType.None : UnityEngine.StackTraceLogType.ScriptOnly);
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

            _gameModelContext = CommonApplication.GetContext<GameModelContext>();
        }

        public async void Finish() {
            UnityEngine.Debug.Log("Finished!");
        }

        public void PostStartInitialization() {
        }
        
        private async Task StartGame() {
        }

        public override void Dispose() {
            
        }

        public void TickUpdate() {
        }
    }
}
