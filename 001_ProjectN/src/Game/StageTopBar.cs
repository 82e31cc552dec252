/*
 * The stage's top HUD is a score bar with star thresholds, a goal-score label, a header and a
 * fixed pool of material slots. Init resets all of these from the StageState. BindMaterialType
 * then claims the next free slot for each block type to collect, and later updates go to the slot
 * bound to a type. BeginMaterialAnimation spawns a flying sprite from a point on the board to the
 * bound slot. Init must run before any binding, because it creates the slot dictionary.
 */
namespace ProjectN.Game
{
    using Helper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ProjectN.UI;
    using UnityEngine;

    public class StageTopBar : MonoBehaviour
    {
        public StageTopHeader       Header;
        public StageTopScoreBar     ScoreBar;
        public StageTopMaterial[]   MaterialUIs;
        public UILabel              GoalScore;
        public UIGrid               GoalGrid;

        /// <summary>
        /// Maps each bound block type to its slot; its Count doubles as the index of the next free
        /// slot in MaterialUIs.
        /// </summary>
        protected Dictionary<Block.Types, StageTopMaterial> materialUIContainer;

        public StageTopBar()
        {
        }

        public void Init(StageState state)
        {
            if (ScoreBar != null)
            {
                ScoreBar.InitUI(state.ScoreA, state.ScoreB, state.ScoreC);
            }

            // A fresh dictionary on each Init discards bindings from any earlier stage.
            this.materialUIContainer = new Dictionary<Block.Types, StageTopMaterial>();
            this.materialUIContainer.Clear();

            // Every slot starts hidden, so only slots claimed by BindMaterialType become visible.
            foreach (StageTopMaterial material in MaterialUIs)
            {
                OOO.Active(material, false);
            }

            StageData data = state.data;

            // 클리어 목표가 목표스코어일때만 활성
            bool scoreActive = data.ModeType == ModeTypes.Score || data.ModeType == ModeTypes.Time;

            OOO.Active(this.GoalScore, scoreActive);
            // Shows the first star threshold with thousands separators, for example 12345 as
            // "12,345".
            OOO.Set(this.GoalScore, state.data.ScoreA.ToString("#,##0"));

            if (Header != null)
            {
                Header.Init(state.data.ModeType);
            }
        }

        public void SetScore(int value, int valueA, int valueB, int valueC)
        {
            if (Header != null)
            {
                Header.SetScore(value);
            }

            if(ScoreBar != null)
            {
                ScoreBar.UpdateUI(value, valueA, valueB, valueC);
            }
        }

        public void SetEndValue(int value)
        {
            if (Header != null)
            {
                Header.SetEndValue(value);
            }
        }

        public void UpdateMaterialUI(StageState state)
        {

        }

        /// <summary>
        /// Types that were never bound are ignored silently.
        /// </summary>
        public void UpdateMaterialUI(Block.Types type, int current, int goal)
        {
            if (this.materialUIContainer != null)
            {
                if (this.materialUIContainer.ContainsKey(type) == true)
                {
                    this.materialUIContainer[type].UpdateUI(current, goal, true);
                }
            }
        }

        /// <summary>
        /// Slots are handed out in array order. With two types bound and three slots, the next type
        /// gets MaterialUIs[2]; once every slot is used, further types are ignored.
        /// </summary>
        public void BindMaterialType(Block.Types type, int current, int goal)
        {
            int nextIndex = this.materialUIContainer.Count;
            if (MaterialUIs.Length <= nextIndex)
            {
                return;
            }

            StageTopMaterial material = MaterialUIs[nextIndex];
            if(material != null)
            {
                OOO.Active(material, true);
                this.materialUIContainer[type] = material;

                material.SetImage(WindowHelper.GetBlockIcon(type));
                material.UpdateUI(current, goal, false);
            }

            // Repositions the grid after a slot is activated so the visible slots lay out
            // together.
            if(this.GoalGrid != null)
            {
                this.GoalGrid.Reposition();
            }
        }

        /// <summary>
        /// The dictionary indexer throws if the type was never bound, unlike the null-checked
        /// update path.
        /// </summary>
        public void BeginMaterialAnimation(Block.Types type, string spriteName, Vector3 viewportFrom)
        {
            StageTopMaterial material = this.materialUIContainer[type];
            if (material != null)
            {
                Camera camera = UICamera.currentCamera;
                // Converts the given viewport point into the UI camera's world space so that the
                // flight starts over the right screen spot.
                Vector3 from = camera.ViewportToWorldPoint(viewportFrom); 
                Vector3 to = material.transform.position;
                FlyingObject flyingObject = OOO.Create<FlyingObject>("Prefabs/FlyingObject", gameObject);
                if(flyingObject != null)
                {
                    flyingObject.begin(FlyingObject.Types.Straight, spriteName, from, to);
                }
            }
        }

        /// <summary>
        /// Does nothing for a null block. Otherwise it maps the block's world position through the
        /// tk2d camera to a viewport point, and then through the UI camera into UI space. This
        /// bridges the board and HUD cameras.
        /// </summary>
        public void BeginMaterialAnimation(FlyingObject.Types flyingType, Block block)
        {
            if (block == null)
            {
                return;
            }
            Block.Types type = block.Type;
            Camera baseCamera = tk2dCamera.Instance.camera;
            Vector3 viewportFrom = baseCamera.WorldToViewportPoint(block.transform.position);
            string spriteName = BlockUtil.SpriteName(block);

            StageTopMaterial material = this.materialUIContainer[type];
            if (material != null)
            {
                Camera uiCamera = UICamera.currentCamera;
                Vector3 from = uiCamera.ViewportToWorldPoint(viewportFrom); 
                Vector3 to = material.transform.position;
                FlyingObject flyingObject = OOO.Create<FlyingObject>("Prefabs/FlyingObject", gameObject);
                if(flyingObject != null)
                {
                    flyingObject.begin(flyingType, spriteName, from, to);
                }
            }
        }
    }
}
