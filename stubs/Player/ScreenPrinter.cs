// Stand-in for the renderer: the `screen` command prints what is on screen as text — the open windows with
// their active labels, sprites and values, and in a stage the board cell by cell with moves and score.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ProjectN;
using ProjectN.Game;

namespace Player
{
    public static class ScreenPrinter
    {
        public static string Print()
        {
            var text = new StringBuilder();
            var windows = Engine.Objects.Where(o => o != null && o.activeInHierarchy)
                .Select(o => o.GetComponent<ProjectN.Window.Window>())
                .Where(w => w != null && !(w is ProjectN.Window.ShieldWindow) && w.enabled).ToList();
            foreach (var window in windows)
            {
                text.AppendLine("[" + window.GetType().Name + "]");
                foreach (var line in Widgets(window.transform))
                    text.AppendLine("  " + line);
                foreach (var layer in window.GetComponentsInChildren<ProjectN.Window.WorldmapObjectLayer>())
                    text.AppendLine("  map: " + Map(layer));
            }
            if (windows.Count == 0)
                text.AppendLine("(no window open)");

            var logic = Object.FindObjectOfType<StageLogic>();
            var stage = MonoSingleton<StageController>.Instance.State;
            if (logic != null && logic.isActiveAndEnabled && logic.BlockContainer != null && stage != null)
            {
                text.AppendLine(string.Format("stage {0}: moves left {1}, score {2}, stars {3}", stage.level + 1, stage.EndRemainVolume - stage.NumLastBonus, stage.score, stage.Star));
                var hint = Object.FindObjectOfType<StageHintUI>();
                if (hint != null && hint.pivot != null && hint.pivot.gameObject.activeInHierarchy)
                    text.AppendLine("  balloon: " + hint.content.text);
                for (int row = BlockConfig.Row - 1; row >= 0; row--)
                {
                    var cells = new List<string>();
                    for (int column = 0; column < BlockConfig.Column; column++)
                    {
                        // A piece over a fixed block (jelly, a collect way...) shows both: "a/jelly".
                        var top = logic.BlockContainer.GetTopBlock(column, row);
                        var under = logic.BlockContainer.GetTopObstacle2(column, row);
                        string cell = Cell(top) + (under != null && under != top && under.Type != Block.Types.back && under.Type != Block.Types.empty ? "/" + Cell(under) : "");
                        cells.Add(cell.PadRight(6));
                    }
                    text.AppendLine(string.Format("  {0} | {1}", row, string.Join(" ", cells).TrimEnd()));
                }
                text.AppendLine("      " + string.Join(" ", Enumerable.Range(0, BlockConfig.Column).Select(c => c.ToString().PadRight(6))).TrimEnd());
            }

            var model = Object.FindObjectOfType<ProjectN.Game.StageMaker.StageMakerViewModel>();
            if (model != null && model.isActiveAndEnabled)
                Editor(text, model);
            return text.ToString();
        }

        /// <summary>The stage editor's board: the top tile of each cell, "+W" on a warp, "+T" on a drag cell of the selected tutorial step.</summary>
        static void Editor(StringBuilder text, ProjectN.Game.StageMaker.StageMakerViewModel model)
        {
            text.AppendLine(string.Format("editor: tool {0}, mode {1}, {2} moves, tutorial steps {3}", ProjectN.Game.StageMaker.StageMaker.curAction, model.data.ModeType, model.data.EndVolume, model.data.tutorials.Count));
            for (int row = BlockConfig.Row; row >= 0; row--)
            {
                var cells = new List<string>();
                for (int column = 0; column < BlockConfig.Column; column++)
                {
                    var tile = model.GetTile(column, row);
                    string cell = tile == null ? "." : tile.action.ToString();
                    if (model.GetWarp(column, row) != null)
                        cell += "+W";
                    if (model.tutorialData != null && model.GetTutorial(column, row) != null)
                        cell += "+T";
                    cells.Add(cell.PadRight(8));
                }
                text.AppendLine(string.Format("  {0} | {1}", row, string.Join(" ", cells).TrimEnd()));
            }
            text.AppendLine("      " + string.Join(" ", Enumerable.Range(0, BlockConfig.Column).Select(c => c.ToString().PadRight(8))).TrimEnd());
        }

        /// <summary>The loaded world map points, bottom up: stage number with stars (* each), "locked" when its button is off, "(here)" on the current stage; gates; friends' tags.</summary>
        static string Map(ProjectN.Window.WorldmapObjectLayer layer)
        {
            var points = new List<string>();
            // the layer's prefab fields are placeholders beside the map's own objects: not on screen
            var prefabs = new Object[] { layer.StageBtnPrefab, layer.LockBtnPrefab, layer.FriendTagPrefab, layer.PlayerTagPrefab };
            foreach (var point in layer.GetComponentsInChildren<ProjectN.Window.StageIDStore>().OrderBy(p => p.transform.localPosition.y))
            {
                if (prefabs.Any(prefab => prefab != null && ((Component)prefab).gameObject == point.gameObject))
                    continue;
                var button = point.GetComponent<ProjectN.Window.StageButton>();
                var enabled = point.GetComponent<OUIButton>().isEnabled;
                if (button == null)
                {
                    points.Add("[gate " + (point.IDData + 1) + (enabled ? " open]" : " closed]"));
                    continue;
                }
                int stars = new[] { button.star0, button.star1, button.star2 }.Count(s => s != null && s.gameObject.activeSelf);
                string word = (button.number != null ? button.number.text : (point.IDData + 1).ToString()) + new string('*', stars);
                if (!enabled) word += " locked";
                if (button.currentMark != null && button.currentMark.gameObject.activeSelf) word += " (here)";
                points.Add(word);
            }
            foreach (var tag in Object.FindObjectsOfType<ProjectN.Window.FriendTag>().Where(t => t.gameObject.activeInHierarchy && t != layer.FriendTagPrefab))
            {
                var friend = ProjectN.Helper.SocialHelper.GetFriendList().FirstOrDefault(f => f.UID == tag.FriendID);
                points.Add("friend " + (friend != null ? friend.Name : tag.FriendID) + " at " + (tag.StageID + 1));
            }
            return points.Count == 0 ? "(nothing loaded)" : string.Join(", ", points);
        }

        static IEnumerable<string> Widgets(Transform root)
        {
            foreach (var label in root.GetComponentsInChildren<UILabel>())
            {
                if (label.GetComponentInParent<ProjectN.Window.WorldmapObjectLayer>() != null)
                    continue;
                if (!string.IsNullOrEmpty(label.text))
                    yield return label.name + ": " + label.text.Replace("\n", " ");
            }
            foreach (var sprite in root.GetComponentsInChildren<UISprite>())
            {
                // an active sprite with no image set (a marker such as a new-mail icon) shows as "<>"; the world map's
                // own are in its map: line
                if (!string.IsNullOrEmpty(sprite.spriteName) || sprite.GetComponentInParent<ProjectN.Window.WorldmapObjectLayer>() == null)
                    yield return sprite.name + " <" + sprite.spriteName + ">";
            }
            foreach (var toggle in root.GetComponentsInChildren<UIToggle>())
                yield return toggle.name + " [" + (toggle.value ? "on" : "off") + "]";
            foreach (var bar in root.GetComponentsInChildren<UIProgressBar>())
                yield return bar.name + " " + bar.value.ToString("0.00");
            foreach (var input in root.GetComponentsInChildren<UIInput>())
                yield return input.name + " \"" + input.value + "\"";
        }

        /// <summary>A block as a short word: colour letter for a piece (with L line, R rainbow, A auto), else its type.</summary>
        static string Cell(Block block)
        {
            if (block == null)
                return ".";
            if (block.Type == Block.Types.block)
            {
                string effect = block.Effect == Block.Effects.None ? "" : block.Effect.ToString().Substring(0, 1);
                return block.Color + effect;
            }
            return block.Type + (block.Hp > 1 ? block.Hp.ToString() : "");
        }
    }
}
