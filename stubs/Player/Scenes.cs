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

            BuildStage(root.transform);

            if (name == "StageMaker")
            {
                var maker = (GameObject)Object.Instantiate(Resources.Load("StageMaker/StageMaker"));
                maker.transform.parent = root.transform;

                // The editor's board: its touch receiver sits on the view model's touch area (cells at local
                // Unit2Pos), and the form beside it holds the new/load/save/test/balance handlers.
                var stageMaker = maker.GetComponent<ProjectN.Game.StageMaker.StageMaker>();
                var touchArea = stageMaker.ViewModel.TouchArea;
                Object.Destroy(stageMaker.touchInput.gameObject);
                stageMaker.touchInput = touchArea.gameObject.AddComponent<ProjectN.Game.InputReceiver>();
                var form = new GameObject("StageMakerForm");
                form.transform.parent = root.transform;
                form.AddComponent<ProjectN.Game.Form.StageMakerForm>().Stage = stageMaker;
            }

            root.SetActive(true);
        }

        // The stage rig the scene holds (StageController's fields are scene references), built while the root
        // is inactive: StageLogic.Awake reads view.BlockParent.
        static void BuildStage(Transform parent)
        {
            var stage = new GameObject("Stage");
            stage.transform.parent = parent;
            var view = stage.AddComponent<ProjectN.Game.StageView>();
            var logic = stage.AddComponent<ProjectN.Game.StageLogic>();
            logic.view = view;
            var controller = stage.AddComponent<ProjectN.Game.StageController>();
            controller.Logic = logic;
            controller.View = view;

            view.Background = Child(stage.transform, "Background").AddComponent<tk2dSlicedSprite>();
            var board = Child(stage.transform, "Board");
            view.Board = board.transform;
            view.BlockParent = Child(board.transform, "Blocks").transform;
            view.FxLayer = Child(board.transform, "FxLayer").AddComponent<ProjectN.Game.FxLayer>();
            var back = Child(board.transform, "Back").AddComponent<ProjectN.Game.StageBoardBack>();
            back.spriteCollection = Child(back.transform, "spriteCollection").AddComponent<tk2dSpriteCollectionData>();
            back.batcher = Child(back.transform, "batcher").AddComponent<tk2dStaticSpriteBatcher>();
            view.Back = back;
            view.Touch = Child(board.transform, "TouchArea").AddComponent<tk2dSprite>();
            var touch = Child(board.transform, "Touch");
            touch.transform.localPosition = Vector3.zero;
            touch.AddComponent<BoxCollider>();
            view.TouchInput = touch.AddComponent<ProjectN.Game.InputReceiver>();

            // The moves-left balloon (StageView.Init finds it in the scene): pivot > ballon > content.
            var hint = Child(parent, "StageHint").AddComponent<ProjectN.Game.StageHintUI>();
            hint.pivot = Child(hint.transform, "pivot").transform;
            hint.ballon = Child(hint.pivot, "ballon").transform;
            hint.content = Child(hint.ballon, "content").AddComponent<UILabel>();
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }
    }
}
