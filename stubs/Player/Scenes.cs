// Stand-in for the Unity player's scenes: the boot scene and the content of the scenes the game loads.
using System;
using Definitions.Game;
using Game.Behaviour;
using Game.Behaviour.UI;
using Game.Presentation.World;
using TS2Application.Presentation;
using DalleMex.InputGestures;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace StandInPlayer
{
    /// <summary>
    /// Builds what the editor's scenes would hold. Everything is a blank placeholder except the
    /// components and links the game needs to run.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Resets the engine, hooks the scene content and makes the boot scene: AppInitializer with
        /// the application prefab (AFKTrain), a Canvas and a GraphicsRoot. Then runs frames until
        /// the game scene is up and its behaviours have started.
        /// </summary>
        public static void Boot(Action nextFrame)
        {
            Engine.Reset();
            Engine.SceneContent = Build;
            var boot = Resources.Load<AppInitializer>("AppInitializer");
            boot.ApplicationContextPrefab = Resources.Load<AFKTrain>("AFKTrain");
            Object.Instantiate(boot).name = "AppInitializer";

            var frames = 0;
            while (frames < 2)
            {
                frames = Object.FindObjectOfType<UIGameCanvasBehaviour>() ? frames + 1 : 0;
                nextFrame();
            }
        }

        public static void Build(string sceneName)
        {
            switch (sceneName)
            {
                case "ManagementScene":
                    BuildManagementScene();
                    break;
                case "GameScene":
                    BuildGameScene();
                    break;
            }
        }

        private static void BuildManagementScene()
        {
            var managers = Object.Instantiate(Resources.Load<SimulationBehaviour>("Managers")).gameObject;
            managers.name = "Managers";
            // GetComponent on a placeholder adds the missing behaviour as a blank one.
            managers.GetComponent<SoundManagerBehaviour>();
            managers.GetComponent<MusicManagerBehaviour>().Playlist = Resources.Load<MusicPlaylistDefinition>("Configs/MusicPlaylistDefinition");
            managers.GetComponent<InputManagerBehaviour>();

            var debugConsole = new GameObject("DebugConsole");
            debugConsole.tag = "DebugConsole";
            debugConsole.AddComponent<Canvas>().enabled = false;
        }

        private static void BuildGameScene()
        {
            var world = Object.Instantiate(Resources.Load<LocalWorldBehaviour>("World"));
            world.name = "World";
            world.GetComponent<WorldVariationsBehaviour>();
            // The scene holds one strip of scenery.
            for (var i = world.Segments.Count - 1; i > 0; i--)
            {
                Object.Destroy(world.Segments[i].gameObject);
                world.Segments.RemoveAt(i);
            }

            var canvas = Resources.Load<UIGameCanvasBehaviour>("Canvas");
            canvas.World = world.gameObject;
            Object.Instantiate(canvas).name = "Canvas";

            // The ground the camera keeps its clearance over, and the area it may pan across.
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.size = new Vector3(2000f, 1f, 2000f);
            ground.center = new Vector3(0f, -0.5f, 0f);
            var rig = new GameObject("CameraRig");
            var camera = Resources.Load<CameraBehaviour>("Camera");
            camera.ColliderObject = ground;
            camera.PanParameters.CollisionRectangleLB = new Vector3(-1000f, 0f, -1000f);
            camera.PanParameters.CollisionRectangleRT = new Vector3(1000f, 0f, 1000f);
            camera.transform.localPosition = new Vector3(0f, 250f, -250f);
            camera.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
            camera.GetComponent<Camera>();
            camera.GetComponent<InputGestures>();
            Object.Instantiate(camera, rig.transform).name = "Camera";
        }
    }
}
