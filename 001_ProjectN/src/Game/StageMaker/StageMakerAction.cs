/*
 * Each stage-editor edit on one grid cell is an action object. It is built with an Actions value,
 * bound to a view model and a cell by Init, and then Run forwards it to the view model's push or
 * pop call for that cell. The add actions gate the push on CheckCondition. The plain add needs an
 * existing tile with a lower order, back and notpass need an empty cell, and warp and tutorial
 * need an occupied cell. Remove and the pop actions forward without any check. ActionData is a
 * plain record of a cell and an action.
 */
namespace ProjectN.Game.StageMaker
{
    using UnityEngine;

    public abstract class StageMakerAction
    {
        /// <summary>
        /// The tile kind this action pushes, fixed at construction; the pop actions pass
        /// Actions.none because they push nothing.
        /// </summary>
        protected Actions action;

        /// <summary>
        /// Target cell, written only by Init, so Run acts on whatever cell the last Init supplied.
        /// </summary>
        protected int col;
        protected int row;

        protected StageMakerViewModel viewModel;

        /// <summary>
        /// Subclasses decide whether and how the cell changes; Init must have been called first so
        /// that viewModel, col and row are set.
        /// </summary>
        public abstract void Run();

        public StageMakerAction(Actions action)
        {
            this.action = action;
        }

        /// <summary>
        /// Can be called again on the same instance to retarget it at another cell before the next
        /// Run.
        /// </summary>
        public void Init(StageMakerViewModel viewModel, int col, int row)
        {
            this.viewModel = viewModel;
            this.col = col;
            this.row = row;
        }
    }

    public class StageMakerAddAction : StageMakerAction
    {
        public StageMakerAddAction(Actions action) : base(action) { }

        /// <summary>
        /// Allows the push only onto an existing tile whose action ranks strictly lower in
        /// StageMakerUtil.GetOrder. For example, a tile of order 2 accepts an action of order 3 but
        /// rejects another of order 2.
        /// </summary>
        public virtual bool CheckCondition()
        {
            StageMakerTile tile = viewModel.GetTile(col, row);
            // An empty cell fails the check, so this generic add can only stack on a tile that is
            // already there.
            if (tile == null)
            {
                return false;
            }
            Actions tileAction = tile.action;
            int actionOrder = StageMakerUtil.GetOrder(this.action);
            int tileOrder = StageMakerUtil.GetOrder(tileAction);
            return (actionOrder > tileOrder);
        }

        public override void Run()
        {
            if (viewModel)
            {
                // The view-model check comes first here, so CheckCondition's GetTile call only
                // runs once a view model is bound.
                if (CheckCondition() == false)
                {
                    return;
                }

                viewModel.PushTile(action, col, row);
            }
        }
    }

    /// <summary>
    /// Pushes whatever action it holds regardless of the cell's current contents or order.
    /// </summary>
    public class StageMakerAddUncheckedAction : StageMakerAction
    {
        public StageMakerAddUncheckedAction(Actions action) : base(action) { }

        public override void Run()
        {
            if (viewModel)
            {
                viewModel.PushTile(action, col, row);
            }
        }
    }

    public class StageMakerAddBackAction : StageMakerAddAction
    {
        public StageMakerAddBackAction()
            : base(Actions.back)
        {
        }

        /// <summary>
        /// Back tiles may only be placed into an empty cell, which is the opposite of the generic
        /// add rule.
        /// </summary>
        public override bool CheckCondition()
        {
            StageMakerTile tile = viewModel.GetTile(col, row);
            return (tile == null);
        }
    }

    public class StageMakerAddNotpassAction : StageMakerAddAction
    {
        public StageMakerAddNotpassAction()
            : base(Actions.notpass)
        {
        }

        /// <summary>
        /// Same empty-cell rule as the back action.
        /// </summary>
        public override bool CheckCondition()
        {
            StageMakerTile tile = viewModel.GetTile(col, row);
            return (tile == null);
        }
    }


    /// <summary>
    /// Pops the cell's top tile with no condition; the result of an empty cell is left to the view
    /// model's PopTile.
    /// </summary>
    public class StageMakerRemoveAction : StageMakerAction
    {
        public StageMakerRemoveAction()
            : base(Actions.remove)
        {
        }
       
        public override void Run()
        {
            if (viewModel)
            {
                viewModel.PopTile(col, row);
            }
        }
    }

    public class StageMakerAddWarpAction : StageMakerAddAction
    {
        public StageMakerAddWarpAction()
            : base(Actions.warp)
        {
        }

        /// <summary>
        /// A warp can only be attached to a cell that already has a tile.
        /// </summary>
        public override bool CheckCondition()
        {
            StageMakerTile tile = viewModel.GetTile(col, row);
            return (tile != null);
        }

        public override void Run()
        {
            if (CheckCondition() == false)
            {
                return;
            }

            if (viewModel)
            {
                viewModel.PushWarp(col, row);
            }
        }
    }

    /// <summary>
    /// Removes a warp from the cell with no precondition.
    /// </summary>
    public class StageMakerPopWarpAction : StageMakerAction
    {
        public StageMakerPopWarpAction()
            : base(Actions.none)
        {
        }

        public override void Run()
        {
            if (viewModel)
            {
                viewModel.PopWarp(col, row);
            }
        }
    }



    public class StageMakerAddTutorialAction : StageMakerAddAction
    {
        public StageMakerAddTutorialAction()
            : base(Actions.tutorial)
        {
        }

        /// <summary>
        /// A tutorial marker needs an existing tile in the cell, like a warp.
        /// </summary>
        public override bool CheckCondition()
        {
            StageMakerTile tile = viewModel.GetTile(col, row);
            return (tile != null);
        }

        public override void Run()
        {
            if (CheckCondition() == false)
            {
                return;
            }

            if (viewModel)
            {
                viewModel.PushTutorial(col, row);
            }
        }
    }

    /// <summary>
    /// Removes the tutorial marker from the cell unconditionally.
    /// </summary>
    public class StageMakerPopTutorialAction : StageMakerAction
    {
        public StageMakerPopTutorialAction()
            : base(Actions.none)
        {
        }

        public override void Run()
        {
            if (viewModel)
            {
                viewModel.PopTutorial(col, row);
            }
        }
    }


    /// <summary>
    /// Plain data holder pairing a cell position with an action, with default zero values until
    /// set.
    /// </summary>
    public class ActionData
    {
        public ActionData()
        {
        }

        public int col
        {
            get;
            set;
        }

        public int row
        {
            get;
            set;
        }

        public Actions action
        {
            get;
            set;
        }
    }
}
