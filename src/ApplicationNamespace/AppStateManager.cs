/*
 * Drives app startup as a chain of states, where each state method logs itself and switches to the
 * next, either directly or from a SceneManager.sceneLoaded handler. The start scene is loaded
 * additively and made active, then MainContext.Finish runs, then the two game scenes load
 * additively. Once both report loaded, the last one becomes active,
 * MainContext.PostStartInitialization runs and the start scene is unloaded. The scene handlers
 * subscribe to a global event and unsubscribe themselves once their condition is met.
 */
using TS2Application.Networking;
using System.Collections;
using DalleMex.Common;
using DalleMex.PopupController;
using Game.Presentation;
using UnityEngine;

using UnityEngine.SceneManagement;
using Scene = UnityEngine.SceneManagement.Scene;
using Debug = UnityEngine.Debug;
using Utils;
using Definitions;

using TS2Application.Presentation;

namespace ApplicationNamespace
{
    public class AppStateManager
    {
        private PopupManager PopupManager => _presentationContext.PopupManager;
        
        private readonly MainContext _mainContext;
        private readonly PresentationContext _presentationContext;
        private readonly StateMachineSimple _appState;
        /// <summary>
        /// Scenes loaded together in StateLoadInGame; the group counts as ready when
        /// _loadedGameScenes reaches this array's length.
        /// </summary>
        private readonly string[] _gameSceneNames = { "ManagementScene", "GameScene" };
        /// <summary>
        /// Counts sceneLoaded events whose scene name appears in _gameSceneNames.
        /// </summary>
        private int _loadedGameScenes;

        public AppStateManager(MainContext mainContext,PresentationContext presentationContext)
        {
            _mainContext = mainContext;
            _presentationContext = presentationContext;
            
            // All states are mapped before the first switch, so every SwitchToState target is
            // already registered.
            _appState = new StateMachineSimple();
            _appState.MapState(StateWaitingForInit);
            _appState.MapState(StateLoadScenes);
            _appState.MapState(StateStartSceneLoaded);
            _appState.MapState(StateLoadInGame);
            _appState.MapState(StateGameSceneLoaded);
            _appState.MapState(StateFatalError);
            _appState.SwitchToState(StateWaitingForInit);
        }

        /// <summary>
        /// Just here for debug log purpose. You know, to see
        /// the state into which we switched in the Debug Log.
        /// </summary>
        private void StateFatalError()
        {
        }

        private void StateWaitingForInit()
        {
            Debug.Log("StateWaitingForInit");
            _appState.SwitchToState(StateLoadScenes);
        }

        /// <summary>
        /// Coroutine that waits until the end of the current frame and then ends.
        /// </summary>
        private IEnumerator WaitForInitializationFinish()
        {
            yield return new WaitForEndOfFrame();
        }

        private void StateLoadScenes()
        {
            Debug.Log("StateLoadScenes");
            SceneManager.LoadSceneAsync("StartScene", LoadSceneMode.Additive);
            // sceneLoaded fires for every scene loaded anywhere, so the handler filters by name.
            SceneManager.sceneLoaded += SceneManager_StartSceneLoaded;
        }

        private void SceneManager_StartSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (scene.name != "StartScene")
            {
                return;
            }
            
            Debug.Log("StartScene ready");
            SceneManager.sceneLoaded -= SceneManager_StartSceneLoaded;
            // Making StartScene active means objects created without an explicit scene are placed
            // in it.
            SceneManager.SetActiveScene(scene);
            _appState.SwitchToState(StateStartSceneLoaded);
        }

        private async void StateStartSceneLoaded()
        {
            Debug.Log("StateStartSceneLoaded");
            _mainContext.Finish();
            _appState.SwitchToState(StateLoadInGame);
        }

        private void StateLoadInGame()
        {
            Debug.Log("StateLoadInGame");
            foreach (string sceneName in _gameSceneNames)
            {
                SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            }
            
            SceneManager.sceneLoaded += SceneManager_GameSceneLoaded;
        }
        
        private void SceneManager_GameSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            for (int sceneId = 0; sceneId < _gameSceneNames.Length; ++sceneId)
            {
                if (scene.name == _gameSceneNames[sceneId])
                {
                    // Example: ManagementScene loads, the count becomes 1 and the handler returns;
                    // then GameScene loads, the count becomes 2, equal to the length, so the group
                    // is ready.
                    _loadedGameScenes++;
                }

                ActionOnSceneLoad(scene.name);
            }

            if (_loadedGameScenes < _gameSceneNames.Length)
            {
                return;
            }
            
            Debug.Log("GameScene group ready");
            SceneManager.sceneLoaded -= SceneManager_GameSceneLoaded;
            // The scene passed here is whichever group scene finished loading last, so that one
            // becomes active.
            SceneManager.SetActiveScene(scene);
            _appState.SwitchToState(StateGameSceneLoaded);
            // The start scene is unloaded only after the state switch, and OnStartSceneUnloaded
            // runs when the unload operation completes.
            SceneManager.UnloadSceneAsync("StartScene").completed += OnStartSceneUnloaded;
        }

        /// <summary> Called on every scene load.</summary>
        private void ActionOnSceneLoad(string name)
        {
            switch (name)
            {
                default:
                    return;
            }
        }

        private void StateGameSceneLoaded()
        {
            Debug.Log("StateGameSceneLoaded");
            _mainContext.PostStartInitialization();
        }

        private void OnStartSceneUnloaded(AsyncOperation obj)
        {
        }

        /// <summary>
        /// If you need to start coroutine or any repeatable action, do it here.
        /// </summary>
        public class AsyncProcessor : MonoBehaviour
        {
        }
    }
}
