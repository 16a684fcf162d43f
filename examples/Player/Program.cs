// The host's part of Unity for the media player: it builds the objects of each scene that the
// scripts name (the scenes themselves are not written as files), and runs frames with the real
// elapsed time until Application.Quit.
using System;
using System.Diagnostics;
using System.Threading;
using Media;
using OBMENEX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Registration comes first so that any load of Boot, MediaScene or ModelScene by name
            // finds its builder.
            Scenes.Register();
            // "--3dppt" starts the 3D PPT program: the model scene with PreloadServer.
            bool ppt = args.Length > 0 && args[0] == "--3dppt";
            // Any other first argument, or none, starts with BuildStart.
            UnityEngine.Host.BuildScene(ppt ? (Action)Scenes.BuildPpt : Scenes.BuildStart);
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!UnityEngine.Host.quit)
            {
                // Each frame gets the real seconds since the previous one; the first gets the time
                // since the clock started, close to zero.
                double now = clock.Elapsed.TotalSeconds;
                UnityEngine.Host.RunFrame((float)(now - last));
                last = now;
                // Sleeping 15 ms after each frame keeps the loop to at most about 66 frames per
                // second.
                Thread.Sleep(15);
            }
            return 0;
        }
    }

    /// <summary>The objects of each scene, as the scripts look them up.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            // The project's own layers.
            LayerMask.SetLayerName(8, "LeftView");
            LayerMask.SetLayerName(9, "RightView");
            // Each builder runs when its scene is loaded by name; Boot gets BuildBoot, so a later
            // return to it makes only the camera, not a second BootLoader.
            UnityEngine.Host.RegisterScene("Boot", BuildBoot);
            UnityEngine.Host.RegisterScene("MediaScene", BuildMediaScene);
            UnityEngine.Host.RegisterScene("ModelScene", BuildModelScene);
        }

        /// <summary>The first scene: BootLoader, with the Logger that closes the log on quit, and the idle scene.</summary>
        public static void BuildStart()
        {
            // BootLoader and Logger sit on their own object, made only here at start-up and not in
            // BuildBoot.
            GameObject boot = new GameObject("BootLoader");
            boot.AddComponent<BootLoader>();
            boot.AddComponent<Logger>();
            BuildBoot();
        }

        static void BuildBoot()
        {
            MainCamera();
        }

        static GameObject MainCamera()
        {
            GameObject camera = new GameObject("Main Camera");
            // The MainCamera tag is what Camera.main looks for.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            return camera;
        }

        static GameObject Ui(string name, Transform parent, float width = 100, float height = 100)
        {
            GameObject go = new GameObject(name);
            // The RectTransform is added before parenting, and SetParent with worldPositionStays
            // false keeps its local size and place; a null parent leaves it at the root.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            go.transform.SetParent(parent, false);
            return go;
        }

        static T Ui<T>(string name, Transform parent) where T : Component
        {
            GameObject go = Ui(name, parent);
            // A Selectable, such as Button, Slider or Toggle, gets an Image on its object before
            // it is added.
            if (typeof(Selectable).IsAssignableFrom(typeof(T)))
            {
                go.AddComponent<Image>();
            }
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Builds the player scene: a rotating main camera, a pair of eye cameras, the player UI
        /// tree, and the media center with its video and picture players.
        /// </summary>
        public static void BuildMediaScene()
        {
            MainCamera().AddComponent<CameraRotateCtrl>();
            GameObject eyes = new GameObject("EyeCameras");
            Camera left = new GameObject("LeftEye").AddComponent<Camera>();
            Camera right = new GameObject("RightEye").AddComponent<Camera>();
            // Both eye cameras sit under EyeCameras, whose PrejecteeSpDeviceCgSetting is handed
            // them directly.
            left.transform.SetParent(eyes.transform, false);
            right.transform.SetParent(eyes.transform, false);
            PrejecteeSpDeviceCgSetting setting = eyes.AddComponent<PrejecteeSpDeviceCgSetting>();
            setting.left = left;
            setting.right = right;
            new GameObject("EasyTouch").AddComponent<EasyTouch>();
            new GameObject("EventSystem").AddComponent<EventSystem>();

            GameObject ui = Ui("PlayerUI", null, 1920, 1080);
            Transform top = Ui("TopBar", ui.transform, 1920, 100).transform;
            Ui<Button>("BackBtn", top);
            Ui<Text>("TitleTxt", top);
            Transform bottom = Ui("BottomBar", ui.transform, 1920, 120).transform;
            Ui<Text>("CurVideoTimeTxt", bottom);
            Ui<Text>("TotalVideoTimeTxt", bottom);
            VRVideoSlider progress = Ui<VRVideoSlider>("ProgressSlider", bottom);
            Ui("Buffer", Ui("BufferArea", progress.transform).transform);
            Ui<Slider>("VolumeSlider", bottom);
            Ui<Text>("VolumePercent", bottom);
            Ui<Button>("VolumeBtn", bottom);
            Ui<Button>("PlayBtn", ui.transform);
            ui.AddComponent<BakePlayerUICtrl>();

            GameObject center = new GameObject("MediaCenter");
            GameObject video = new GameObject("video_player");
            video.transform.SetParent(center.transform, false);
            // The players start inactive, and uiPart is set right after each component is added,
            // while the object is still inactive; PictureCtrl's Awake reads uiPart.
            video.SetActive(false);
            video.AddComponent<VideoCtrl>().uiPart = ui;
            GameObject picture = new GameObject("picture_player");
            picture.transform.SetParent(center.transform, false);
            picture.SetActive(false);
            picture.AddComponent<PictureCtrl>().uiPart = ui;
            // Added last, after both players are its children.
            center.AddComponent<MediaCenter>();
        }

        public static void BuildModelScene()
        {
            // The Player object carries Loader, whose Start plays Loader.FileFullName when it has
            // been set.
            new GameObject("Player").AddComponent<Loader>();
            // Loader.PlayModel fetches this CameraViewTransform through Camera.main, so it must be
            // on the tagged camera.
            MainCamera().AddComponent<CameraViewTransform>();
            new GameObject("Light");
            new GameObject("EasyTouch").AddComponent<EasyTouch>();
            new GameObject("ShakeObject").AddComponent<ShakeObject>();

            // Prefabs are assets, outside the scene: they stand under an inactive holder.
            GameObject prefabs = new GameObject("Prefabs");
            // Objects under this inactive holder stay inactive, as unplaced prefab assets would.
            prefabs.SetActive(false);
            string[] names = { "Day", "Dusk", "Night" };
            // ToggleGroup is not a Selectable, so it gets no Image; each toggle made in the loop
            // gets one.
            ToggleGroup group = Ui<ToggleGroup>("Backgrounds", null);
            ChangeBackground background = group.gameObject.AddComponent<ChangeBackground>();
            background.toggleList = new Toggle[names.Length];
            background.skyboxs = new Material[names.Length];
            background.lights = new GameObject[names.Length];
            // The three arrays share index i, so toggle i, skybox i and light i belong to the same
            // background; only the first toggle starts on.
            for (int i = 0; i < names.Length; i++)
            {
                Toggle toggle = Ui<Toggle>(names[i] + "Toggle", group.transform);
                toggle.group = group;
                toggle.isOn = i == 0;
                background.toggleList[i] = toggle;
                background.skyboxs[i] = new Material(Shader.Find("Skybox/6 Sided")) { name = names[i] };
                background.lights[i] = new GameObject(names[i] + "Light");
                background.lights[i].transform.SetParent(prefabs.transform, false);
            }
        }

        /// <summary>The 3D PPT program: the model scene's objects and PreloadServer.</summary>
        public static void BuildPpt()
        {
            BuildModelScene();
            new GameObject("PreloadServer").AddComponent<PreloadServer>();
        }
    }
}
