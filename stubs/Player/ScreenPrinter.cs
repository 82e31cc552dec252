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
            }
            if (windows.Count == 0)
                text.AppendLine("(no window open)");

            var logic = Object.FindObjectOfType<StageLogic>();
            var stage = MonoSingleton<StageController>.Instance.State;
            if (logic != null && logic.isActiveAndEnabled && logic.Con != null && stage != null)
            {
                text.AppendLine(string.Format("stage {0}: moves left {1}, score {2}, stars {3}", stage.level + 1, stage.EndRemainVolume, stage.score, stage.Star));
                for (int row = BlockConfig.Row - 1; row >= 0; row--)
                {
                    var cells = new List<string>();
                    for (int column = 0; column < BlockConfig.Column; column++)
                        cells.Add(Cell(logic.Con.GetTopBlock(column, row)).PadRight(6));
                    text.AppendLine(string.Format("  {0} | {1}", row, string.Join(" ", cells).TrimEnd()));
                }
                text.AppendLine("      " + string.Join(" ", Enumerable.Range(0, BlockConfig.Column).Select(c => c.ToString().PadRight(6))).TrimEnd());
            }
            return text.ToString();
        }

        static IEnumerable<string> Widgets(Transform root)
        {
            foreach (var label in root.GetComponentsInChildren<UILabel>())
            {
                if (!string.IsNullOrEmpty(label.text))
                    yield return label.name + ": " + label.text.Replace("\n", " ");
            }
            foreach (var sprite in root.GetComponentsInChildren<UISprite>())
            {
                if (!string.IsNullOrEmpty(sprite.spriteName))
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
