/*
 * Plays out special-block effects as coroutines started on the stage: swap combinations of Auto,
 * Line and Rainbow blocks, and each effect fired on its own through ExplodeBlock. Blasts claim
 * blocks by setting llock, and ExplodeBlock skips locked, dying or null blocks, so one sweep does
 * not hit a block another has claimed. Column parity (col % 2) shifts rows in neighbor and
 * diagonal math. numPlayedAnimation counts running line, circle and single-rainbow coroutines, and
 * WaitEffectAnimation waits for it to reach zero. Init must run first, because every path uses the
 * stored stage, container, BlockLogic and view.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectN.Game.Logic
{

    public partial class MatchLogic
    {
        /// <summary>
        /// Delay between the mix animation and the blast; it is also the tail wait of
        /// ExplodeLineLine lines and the start delay of the inner circle.
        /// </summary>
        private const float AnimationMixTime_s = 0.2f;
        private const float AnimationSwapTime_s = 0.3f;

        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;
        /// <summary>
        /// Shared counter: each counted effect coroutine adds one at start and removes it at its
        /// end.
        /// </summary>
        protected int numPlayedAnimation;

        public MatchLogic()
        {
        }

        /// <summary>
        /// Picks the coroutine for a swapped pair by their effects, in either order; &amp;&amp;
        /// binds tighter than ||, so each test checks one pair. Unlisted pairs, such as None with
        /// None, Auto or Line, give null, meaning no mix.
        /// </summary>
        public IEnumerator GetMixMatching(Block b1, Block b2)
        {
            var left = b1.Effect;
            var right = b2.Effect;
            if (left == Block.Effects.Auto && right == Block.Effects.Auto)
                return MixAutoAuto(b1, b2);
            else if (left == Block.Effects.Line && right == Block.Effects.Line)
                return MixLineLine(b1, b2); 
            else if (left == Block.Effects.Rainbow && right == Block.Effects.Rainbow)
                return MixRainbowRainbow(b1, b2);
            else if (left == Block.Effects.Auto && right == Block.Effects.Line || left == Block.Effects.Line && right == Block.Effects.Auto)
                return MixAutoLine(b1, b2);
            else if (left == Block.Effects.None && right == Block.Effects.Rainbow || left == Block.Effects.Rainbow && right == Block.Effects.None)
                return MixRainbowNormal(b1, b2);
            else if (left == Block.Effects.Auto && right == Block.Effects.Rainbow || left == Block.Effects.Rainbow && right == Block.Effects.Auto)
                return MixAutoRainbow(b1, b2);
            else if (left == Block.Effects.Line && right == Block.Effects.Rainbow || left == Block.Effects.Rainbow && right == Block.Effects.Line)
                return MixRainbowLine(b1, b2);
            else
                return null;
        }

        /// <summary>
        /// Both effects are cleared after the mix delay so the later blasts treat these blocks as
        /// plain; b2 then sets off the inner and outer rings.
        /// </summary>
        private IEnumerator MixAutoAuto(Block b1, Block b2)
        {
            BlockAnimation.Mix(b1, b2);
            yield return new WaitForSeconds(AnimationMixTime_s);

            b1.Effect = Block.Effects.None;
            b2.Effect = Block.Effects.None;
            ExplodeBigCircle(b2);
            yield break;
        }

        private IEnumerator MixAutoLine(Block b1, Block b2)
        {
            // The direction must be read while Effect still tells which block is the Line, before
            // both effects are cleared below.
            int dx = b1.Effect == Block.Effects.Line ? b1.EffectX : b2.EffectX;
            int dy = b1.Effect == Block.Effects.Line ? b1.EffectY : b2.EffectY;

            BlockAnimation.Mix(b1, b2);
            yield return new WaitForSeconds(AnimationMixTime_s);

            b1.Effect = Block.Effects.None;
            b2.Effect = Block.Effects.None;
            ExplodeLine3(b2, dx, dy);
            yield break;
        }

        /// <summary>
        /// Two Lines give three crossing lines through b2: vertical plus two diagonals.
        /// </summary>
        private IEnumerator MixLineLine(Block b1, Block b2)
        {
            BlockAnimation.Mix(b1, b2);
            yield return new WaitForSeconds(AnimationMixTime_s);

            b1.Effect = Block.Effects.None;
            b2.Effect = Block.Effects.None;
            ExplodeLineLine(b2);
            yield break;
        }

        private IEnumerator MixRainbowNormal(Block b1, Block b2)
        {
            // The sweep color is the other block's color. The rainbow is marked dying and locked,
            // so ExplodeBlock skips it and only ExplodeBlockForce removes it.
            Block rainbow = b1.Effect == Block.Effects.Rainbow ? b1 : b2;
            Block.Colors color = b1.Effect == Block.Effects.Rainbow ? b2.Color : b1.Color;
            rainbow.Effect = Block.Effects.None;
            rainbow.llock = true;
            rainbow.IsDie = true;
            // Where fills a list once, before the lock below, so the same locked blocks get the
            // effect lines and then, unlocked one by one, the explosions.
            var targets = container.Where(b => b.Color.Contain(color) && b.llock == false);
            targets.ForEach(b => b.llock = true);
            BlockAnimation.Swap(b1, b2);
            yield return new WaitForSeconds(AnimationSwapTime_s);

            view.FxLayer.AddCustomEffect(rainbow, "rainbow");
            yield return new WaitForSeconds(0.25f);
            ExplodeBlockForce(rainbow);
            targets.ForEach(b => view.FxLayer.AddRainbowLine(rainbow, b));
            OOO.PlaySound(SoundType.rainbow_hit);
            yield return new WaitForSeconds(0.4f);

            // Each target is unlocked just before ExplodeBlock, which would otherwise return at
            // the lock; each hit scores 1.
            targets.ForEach(b =>
            {
                b.llock = false;
                ExplodeBlock(b);
                stage.AddScore(MatchingTypes.Special, b, 1);
            });
            OOO.PlaySound(SoundType.rainbow_die);
        }

        private IEnumerator MixAutoRainbow(Block b1, Block b2)
        {
            return MixSpecialRainbow(b1, b2, Block.Effects.Auto);
        }

        private IEnumerator MixRainbowLine(Block b1, Block b2)
        {
            return MixSpecialRainbow(b1, b2, Block.Effects.Line);
        }

        /// <summary>
        /// Both rainbows are retired, then every column is swept, with even columns drawing lines
        /// from b1 and odd ones from b2. Each column runs as its own stage coroutine, started 0.1 s
        /// apart, so the last starts (Column − 1) × 0.1 s after the first, and this coroutine ends
        /// before those sweeps finish.
        /// </summary>
        private IEnumerator MixRainbowRainbow(Block b1, Block b2)
        {
            b1.Effect = Block.Effects.None;
            b1.llock = true;
            b1.IsDie = true;
            b2.Effect = Block.Effects.None;
            b2.llock = true;
            b2.IsDie = true;
            BlockAnimation.Swap(b1, b2);
            yield return new WaitForSeconds(AnimationSwapTime_s);

            view.FxLayer.AddCustomEffect(b1, "rainbow");
            view.FxLayer.AddCustomEffect(b2, "rainbow");
            yield return new WaitForSeconds(0.25f);
            ExplodeBlockForce(b1);
            ExplodeBlockForce(b2);

            for (int col = 0; col < BlockConfig.Column; ++col)
            {
                stage.StartCoroutine(ExplodeColumn((col % 2 == 0) ? b1 : b2, col));
                yield return new WaitForSeconds(0.1f);
            }
            yield break;
        }

        private IEnumerator ExplodeColumn(Block rainbow, int column)
        {
            // Only plain blocks of that column that no other blast has locked; like the other
            // sweeps, the list is taken once, before the lock.
            var targets = container.Where(b => b.Type == Block.Types.block &&
                b.Column == column && b.llock == false);
            targets.ForEach(b => b.llock = true);
            targets.ForEach(b => view.FxLayer.AddRainbowLine(rainbow, b));
            OOO.PlaySound(SoundType.rainbow_hit);
            yield return new WaitForSeconds(0.4f);

            targets.ForEach(b =>
            {
                b.llock = false;
                ExplodeBlock(b);
                stage.AddScore(MatchingTypes.Special, b, 1);
            });
            yield break;
        }

        /// <summary>
        /// Stores the references every explosion path uses; call this before any other method.
        /// </summary>
        public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
        }

        /// <summary>
        /// Yields one frame at a time until the counter is zero; the mix coroutines and
        /// ExplodeColumn do not touch the counter.
        /// </summary>
        public IEnumerator WaitEffectAnimation()
        {
            while (numPlayedAnimation != 0)
                yield return null;
            yield break;
        }

        /// <summary>
        /// Targets the top block at the cell; a null result is ignored by the overload below.
        /// </summary>
        public void ExplodeBlock(int column, int row)
        {
            Block block = container.GetTopBlock(column, row);
            ExplodeBlock(block);
        }

        /// <summary>
        /// Entry point for every blast hit. A plain block with an effect fires it, and each effect
        /// path clears Effect before its first wait, so a second hit does not fire it again. Any
        /// other block goes to logic.Attack with 0, and for a draggable block the obstacle2 on its
        /// cell is hit too.
        /// </summary>
        public void ExplodeBlock(Block block)
        {
            if (block == null)
                return;
            if (block.IsDie)
                return;
            if (block.llock)
                return;

            if (block.Type == Block.Types.block && block.Effect != Block.Effects.None)
            {
                switch (block.Effect)
                {
                    case Block.Effects.Auto:
                        ExplodeCircle(block);
                        break;
                    case Block.Effects.Line:
                        ExplodeLine(block, block.EffectX, block.EffectY);
                        break;
                    case Block.Effects.Rainbow:
                        ExplodeRainbow(block);
                        break;
                }
            }
            else
            {
                logic.Attack(block, 0);
                if (block.CanDrag == true)
                {
                    var obstacle2 = container.GetTopObstacle2(block.Column, block.Row);
                    if (obstacle2 != null)
                        logic.Attack(obstacle2, 0);
                }
            }
        }
        /// <summary>
        /// Neighbor hit: logic.Attack with 1 rather than the 0 a direct blast uses.
        /// </summary>
        public void ExplodeNearBlock(Block block)
        {
            logic.Attack(block, 1);
        }
        public void ExplodeNearBlock(int column, int row)
        {
            logic.Attack(column, row, 1);
        }
        public void ExplodeObstacle(Block block)
        {
            ExplodeObstacle(block.Column, block.Row);
        }
        public void ExplodeObstacle(int column, int row)
        {
            logic.AttackObstacle(column, row, 0);
        }
        /// <summary>
        /// Goes straight to BlockLogic.ExplodeBlock, skipping this class's null, dying and lock
        /// checks; the rainbow paths use it to remove rainbows already marked dying.
        /// </summary>
        public void ExplodeBlockForce(Block block)
        {
            logic.ExplodeBlock(block);
        }

        /// <summary>
        /// Scores 3 and clears Effect before the walk starts, so the walk's first hit on this cell
        /// attacks it as a plain block instead of firing the line again.
        /// </summary>
        public void ExplodeLine(Block block, int dx, int dy)
        {
            stage.AddScore(MatchingTypes.Special, block, 3);
            view.FxLayer.AddLineEffect(block, dx, dy);
            OOO.PlaySound(SoundType.line_blast);
            block.Effect = Block.Effects.None;
            stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row, dx, dy, 0.1f));
        }

        /// <summary>
        /// Three parallel lines one cell apart. With dx 0 the walks are vertical in columns c−1, c
        /// and c+1; otherwise they start in rows r+1, r and r−1 of the same column.
        /// </summary>
        public void ExplodeLine3(Block block, int dx, int dy)
        {
            stage.AddScore(MatchingTypes.Special, block, 3);
            view.FxLayer.AddLineBigEffect(block, dx, dy);
            view.FxLayer.AddLineBigEffect2(block, dx, dy);
            OOO.PlaySound(SoundType.line_star6_combo);
            block.Effect = Block.Effects.None;
            if (dx == 0)
            {
                stage.StartCoroutine(ExplodeLineLogic(block.Column - 1, block.Row, dx, dy, 0.5f));
                stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row, dx, dy, 0.5f));
                stage.StartCoroutine(ExplodeLineLogic(block.Column + 1, block.Row, dx, dy, 0.5f));
            }
            else
            {
                stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row + 1, dx, dy, 0.5f));
                stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row, dx, dy, 0.5f));
                stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row - 1, dx, dy, 0.5f));
            }
        }

        /// <summary>
        /// Scores 9 and fires three lines from one cell: vertical (0,1) and the two diagonals (1,1)
        /// and (1,−1).
        /// </summary>
        public void ExplodeLineLine(Block block)
        {
            stage.AddScore(MatchingTypes.Special, block, 9);
            view.FxLayer.AddLineEffect(block, 0, 1);
            view.FxLayer.AddLineEffect(block, 1, 1);
            view.FxLayer.AddLineEffect(block, 1, -1);
            OOO.PlaySound(SoundType.line_blast);
            block.Effect = Block.Effects.None;
            stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row, 0, 1, AnimationMixTime_s));
            stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row, 1, 1, AnimationMixTime_s));
            stage.StartCoroutine(ExplodeLineLogic(block.Column, block.Row, 1, -1, AnimationMixTime_s));
        }

        /// <summary>
        /// Hits the start cell, then walks out both ways, one step per 0.05 s. With dx 0 a step
        /// moves dy rows; otherwise it moves dx columns, and the row shift uses the parity add.
        /// Example for dx 1, dy 1: from c 2 (add 0), step 1 reaches (3, r) and step 2 reaches (4,
        /// r+1); from c 3 (add 1), step 1 reaches (4, r+1).
        /// </summary>
        protected IEnumerator ExplodeLineLogic(int c, int r, int dx, int dy, float waitTime_s)
        {
            int cc = 0;
            int rr = 0;
            int dist = 1;
            int add = c % 2;
            bool leftAlive = true;
            bool rightAlive = true;
            ++numPlayedAnimation;

            yield return new WaitForSeconds(0.08f);
            ExplodeBlock(c, r);
            yield return new WaitForSeconds(0.08f);

            while (true)
            {
                if (rightAlive)
                {
                    cc = c + dx * dist;
                    rr = r + ((dx == 0 ? dy * dist : Mathf.FloorToInt((dy * dist + add) * 0.5f)));
                    if (cc < 0 || cc >= BlockConfig.Column || rr < 0 || rr >= BlockConfig.Row)
                        rightAlive = false;
                    Block b1 = container.GetTopBlock(cc, rr);
                    if (b1 != null)
                    {
                        ExplodeBlock(b1);
                        stage.AddScore(MatchingTypes.Special, b1, 1);
                        // Cream ends this side after it is hit, as does a step that leaves the
                        // board.
                        if (b1.Type == Block.Types.cream)
                            rightAlive = false;
                    }
                }
                if (leftAlive)
                {
                    cc = c - dx * dist;
                    // Mirrors the right side with dy negated: from c 2 with dy 1, step 1 lands at
                    // (1, r−1), because FloorToInt(−0.5) is −1.
                    rr = r + ((dx == 0 ? -dy * dist : Mathf.FloorToInt((-dy * dist + add) * 0.5f)));
                    if (cc < 0 || cc >= BlockConfig.Column || rr < 0 || rr >= BlockConfig.Row)
                        leftAlive = false;
                    Block b2 = container.GetTopBlock(cc, rr);
                    if (b2 != null)
                    {
                        ExplodeBlock(b2);
                        stage.AddScore(MatchingTypes.Special, b2, 1);
                        if (b2.Type == Block.Types.cream)
                            leftAlive = false;
                    }
                }
                if (leftAlive == false && rightAlive == false)
                    break;
                yield return new WaitForSeconds(0.05f);
                ++dist;
            }
            // The counter is released only after waitTime_s, so WaitEffectAnimation also covers
            // this tail.
            yield return new WaitForSeconds(waitTime_s);
            --numPlayedAnimation;
            yield break;
        }

        public void ExplodeRainbow(Block rainbow)
        {
            stage.StartCoroutine(ExplodeRainbowLogic(rainbow));
        }

        /// <summary>
        /// Sweeps one random color instead of a partner's color. The rainbow is marked dying and
        /// locked before the first yield, so ExplodeBlock ignores it during its own sweep; the
        /// counter is held until 0.4 s after the last explosion.
        /// </summary>
        private IEnumerator ExplodeRainbowLogic(Block rainbow)
        {
            ++numPlayedAnimation;
            rainbow.Effect = Block.Effects.None;
            rainbow.llock = true;
            rainbow.IsDie = true;

            Block.Colors color = BlockUtil.RandomColor;
            // Targets are collected and locked in one step, so other sweeps and blasts skip them
            // until the loop below unlocks each one.
            var targets = container.Where(b => b.Color.Contain(color) && b.llock == false);
            targets.ForEach(b => b.llock = true);
            view.FxLayer.AddCustomEffect(rainbow, "rainbow");
            yield return new WaitForSeconds(0.25f);
            ExplodeBlockForce(rainbow);
            targets.ForEach(b => view.FxLayer.AddRainbowLine(rainbow, b));
            OOO.PlaySound(SoundType.rainbow_hit);
            yield return new WaitForSeconds(0.4f);

            // Same unlock-then-explode order as the mix sweep; each hit scores 1.
            targets.ForEach(b =>
            {
                b.llock = false;
                ExplodeBlock(b);
                stage.AddScore(MatchingTypes.Special, b, 1);
            });
            OOO.PlaySound(SoundType.rainbow_die);
            yield return new WaitForSeconds(0.4f);
            --numPlayedAnimation;
        }

        /// <summary>
        /// Scores 3 and clears Effect; the inner ring then fires after 0.2 s.
        /// </summary>
        public void ExplodeCircle(Block block)
        {
            stage.AddScore(MatchingTypes.Special, block, 3);
            view.FxLayer.AddCircleEffect(block);
            OOO.PlaySound(SoundType.star6_blast);
            block.Effect = Block.Effects.None;
            stage.StartCoroutine(ExplodeCircleLogic(block.Column, block.Row));
        }
        /// <summary>
        /// Same as ExplodeCircle but also starts the outer ring; both coroutines hold the counter.
        /// </summary>
        public void ExplodeBigCircle(Block block)
        {
            stage.AddScore(MatchingTypes.Special, block, 3);
            view.FxLayer.AddCircleBigEffect(block);
            OOO.PlaySound(SoundType.star6_blast);
            block.Effect = Block.Effects.None;
            stage.StartCoroutine(ExplodeCircleLogic(block.Column, block.Row));
            stage.StartCoroutine(ExplodeBigCircleLogic(block.Column, block.Row));
        }
        /// <summary>
        /// Hits the cell and its six neighbors, with the side columns' rows shifted by parity.
        /// Example: at col 4 (add 0) the side cells are rows r and r−1 of columns 3 and 5; at col 5
        /// (add 1) they are rows r+1 and r of columns 4 and 6.
        /// </summary>
        protected IEnumerator ExplodeCircleLogic(int col, int row)
        {
            int add = col % 2;
            ++numPlayedAnimation;
            yield return new WaitForSeconds(AnimationMixTime_s);
            view.FxLayer.AddAutoInnerEffect(col, row);
            ExplodeBlock(col, row);
            ExplodeBlock(col - 1, row + add);
            ExplodeBlock(col - 1, row + add - 1);
            ExplodeBlock(col, row - 1);
            ExplodeBlock(col, row + 1);
            ExplodeBlock(col + 1, row + add);
            ExplodeBlock(col + 1, row + add - 1);
            --numPlayedAnimation;
            yield break;
        }
        /// <summary>
        /// Outer ring of twelve cells at distance two. It fires 0.4 s after start, following the
        /// inner ring started with it at 0.2 s, and shifts columns col±1 by parity.
        /// </summary>
        protected IEnumerator ExplodeBigCircleLogic(int col, int row)
        {
            int add = col % 2;
            ++numPlayedAnimation;
            yield return new WaitForSeconds(0.4f);
            view.FxLayer.AddAutoOuterEffect(col, row);
            ExplodeBlock(col - 2, row - 1);
            ExplodeBlock(col - 2, row);
            ExplodeBlock(col - 2, row + 1);
            ExplodeBlock(col + 2, row - 1);
            ExplodeBlock(col + 2, row);
            ExplodeBlock(col + 2, row + 1);
            ExplodeBlock(col - 1, row + 1 + add);
            ExplodeBlock(col - 1, row - 2 + add);
            ExplodeBlock(col + 1, row + 1 + add);
            ExplodeBlock(col + 1, row - 2 + add);
            ExplodeBlock(col, row - 2);
            ExplodeBlock(col, row + 2);
            yield return new WaitForSeconds(0.1f);
            --numPlayedAnimation;
            yield break;
        }
    }

}
