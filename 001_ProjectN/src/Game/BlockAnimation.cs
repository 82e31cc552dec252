/*
 * Static tween helpers that animate Block objects: merging one block into another's cell, swapping
 * two blocks, a wobble on drag, popping in from zero scale, and a landing bounce. Each helper
 * calls StopAnimation on the blocks it moves, so leftover tweens don't fight the new one. Drag and
 * Land chain scale steps in a Sequence and store it in Block.seqAnimation, so a later
 * StopAnimation can cancel it and reset the scale. Targets come from the blocks' Column and Row,
 * so SetCR must already hold the destination cells.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace ProjectN.Game
{
    public static class BlockAnimation
    {


        public static void Kill(Block block)
        {
        }

        #region 合成
        public static void Mix(Block from, Block to)
        {
            from.StopAnimation();
            // Moves from onto to's cell in 0.2 s while spinning a relative 360 degrees; to itself
            // is not moved.
            HOTween.To(from.transform, 0.2f,
                new TweenParms().Prop("localPosition", BlockUtil.Unit2Pos(to.Column, to.Row)).Prop("rotation", new Vector3(0, 0, 360), true).Ease(EaseType.EaseOutCirc));
            OOO.PlaySound(SoundType.itemadd);
        }
        #endregion

        #region 交换
        public static void Swap(Block from, Block to)
        {
            from.StopAnimation();
            HOTween.To(from.transform, 0.3f,
                new TweenParms().Prop("localPosition", BlockUtil.Unit2Pos(to.Column, to.Row)));
            // Two 0.15 s yoyo loops make a 0.3 s pulse that matches the move: from grows to 1.2
            // and to shrinks to 0.8, then both return to their scale.
            HOTween.To(from, 0.15f, new TweenParms().Prop("Scale", 1.2f).Loops(2, LoopType.Yoyo));

            to.StopAnimation();
            HOTween.To(to.transform, 0.3f,
                new TweenParms().Prop("localPosition", BlockUtil.Unit2Pos(from.Column, from.Row)));
            HOTween.To(to, 0.15f, new TweenParms().Prop("Scale", 0.8f).Loops(2, LoopType.Yoyo));

            OOO.PlaySound(SoundType.itemadd);
        }
        #endregion

        /// <summary>
        /// 抖动动画
        /// </summary>
        /// <param name="block"></param>
        public static void Drag(Block block)
        {
            var trans = block.transform;
            // With a squash factor of 0.2, the steps go to 1.2×0.8, then 0.8×1.2, then half
            // strength at 1.1×0.9, returning to unit scale between them; each step takes 0.1 s,
            // for 0.6 s in total.
            float tick = 0.2f;

            var seq = new Sequence();

            block.StopAnimation();
            // Reset first so the keyframes start from unit scale.
            block.Scale = 1;

            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1 + tick, 1 - tick, 1)).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1 - tick, 1 + tick, 1)).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1 + tick * 0.5f, 1 - tick * 0.5f, 1)).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.Linear)));


            seq.Play();


            // Stored so Block.StopAnimation can cancel it.
            block.seqAnimation = seq;
        }


        #region 出生
        public static void Pop(Block block)
        {
            block.StopAnimation();

            // Starts invisible; over 0.4 s, EaseOutBack overshoots slightly past 1 before
            // settling.
            block.Scale = 0;
            HOTween.To(block, 0.4f,
                new TweenParms().Prop("Scale", 1.0f).Ease(EaseType.EaseOutBack));
        }
        #endregion

        #region 落地
        public static void Land(Block block)
        {
            var trans = block.transform;
            float tick = 0.2f;
            

            var seq = new Sequence();

            block.StopAnimation();
            block.Scale = 1; 

            // The relative position offsets of -10, +10, -5 and +5 sum to zero, so over 0.4 s the
            // block dips and returns to its cell.
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1 + tick, 1 - tick, 1)).Prop("localPosition", new Vector3(0, -10, 0), true).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", Vector3.one).Prop("localPosition", new Vector3(0, +10, 0), true).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", new Vector3(1 + tick * 0.5f, 1 - tick * 0.5f, 1)).Prop("localPosition", new Vector3(0, -5, 0), true).Ease(EaseType.Linear)));
            seq.Append(HOTween.To(trans, 0.1f,
                new TweenParms().Prop("localScale", Vector3.one).Prop("localPosition", new Vector3(0, +5, 0), true).Ease(EaseType.Linear)));
                

            seq.Play();


            block.seqAnimation = seq;
        }
        #endregion

    }
}
