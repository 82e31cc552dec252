// Stand-in for the Unity player: what scenes "Game" and "StageMaker" hold (the camera, the UI root, the
// GameManager, and the editor in StageMaker). No scene file exists; the objects are built here.
using UnityEngine;
using ProjectN;
using ProjectN.Window;

namespace Player
{
    public static class Scenes
    {
        public static void Build(string name)
        {
            var root = new GameObject("Scene " + name);
            root.SetActive(false);

            var cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.parent = root.transform;
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            cameraObject.AddComponent<tk2dCamera>();

            var uiRoot = new GameObject("UI Root");
            uiRoot.transform.parent = root.transform;
            var uiCameraObject = new GameObject("UI Camera");
            uiCameraObject.transform.parent = uiRoot.transform;
            uiCameraObject.AddComponent<Camera>().orthographic = true;
            uiCameraObject.AddComponent<UICamera>();
            uiRoot.AddComponent<WindowManager>();

            var gameManager = new GameObject("GameManager");
            gameManager.transform.parent = root.transform;
            gameManager.AddComponent<GameManager>();

            if (name == "StageMaker")
            {
                var maker = (GameObject)Object.Instantiate(Resources.Load("StageMaker/StageMaker"));
                maker.transform.parent = root.transform;
            }

            root.SetActive(true);
        }
    }
}
