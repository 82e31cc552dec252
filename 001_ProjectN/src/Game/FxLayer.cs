/*
 * Spawns short-lived visual effects on the block board and recycles them through a stack. Pull
 * reuses or creates an effect object. The Add methods place it, skin it and start clips or HOTween
 * tweens on it. Kill stops its tweens and Pushes it back. Floating score labels go through a
 * separate label pool via AddScore and EndLblAnimation. Awake must run before Init or Initialize,
 * which pre-fill the stack. One-shot effects return themselves through a clip-completed callback
 * or a tween's OnComplete. Looping or static ones stay out until the caller uses Kill or KillList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Galnovik;
using System.Linq;

namespace ProjectN.Game
{
	public class FxLayer : MonoBehaviour, IInitializer
	{
		/// <summary>
		/// Inactive effects ready for reuse; Pull pops from it and Push returns to it.
		/// </summary>
		protected Stack<FxObject> fxStack;
		/// <summary>
		/// Counted together with fxStack toward the fill target in Init and Initialize.
		/// </summary>
		protected Stack<FxObject> fxActive;
		/// <summary>
		/// Score labels taken by AddScore and given back by EndLblAnimation.
		/// </summary>
		protected ObjectPool<FxLblObject> fxLblStack;

		/// <summary>
		/// The null guards keep stacks that already exist, but the label pool is rebuilt every
		/// time. Its factory makes each label a deactivated child of this layer at unit scale.
		/// </summary>
		void Awake()
		{
			if(fxStack == null)
				fxStack = new Stack<FxObject>();
			if(fxActive == null)
				fxActive = new Stack<FxObject>();

			fxLblStack = new ObjectPool<FxLblObject>(10, () => {
					FxLblObject fx = OOO.Create<FxLblObject>("Game/FxLblObject");
					fx.name = "fxLbl";
					fx.transform.parent = transform;
					fx.transform.localScale = Vector3.one;
					OOO.Active(fx, false);
					return fx;
			}, (fx) => fx);
		}


		/// <summary>
		/// Stops the sprite animation and hides the object before stacking it for reuse.
		/// </summary>
		protected void Push(FxObject fx)
		{
			fx.Stop();
			OOO.Active(fx, false);
			fxStack.Push(fx);
		}

		/// <summary>
		/// Reused objects get sorting order 30, unit scale, alpha 1 and rotation 0, so tweens from
		/// an earlier use leave no trace; callers then override what they need.
		/// </summary>
		protected FxObject Pull()
		{
			// An empty stack falls back to CreateOne, which sets order and scale but neither calls
			// OOO.Active nor resets alpha and rotation.
			if(fxStack.Count == 0)
				return CreateOne();

			FxObject fx = fxStack.Pop();
			OOO.Active(fx, true);
			fx.image.SortingOrder = 30;
			fx.scale = Vector3.one;
			fx.alpha = 1;
			fx.rotation = 0;

			return fx;
		}

		/// <summary>
		/// Instantiates the "Game/Particle" prefab under this layer. It is not pushed, so the
		/// caller either uses it directly or Pushes it.
		/// </summary>
		protected FxObject CreateOne()
		{
			FxObject fx = OOO.Create<FxObject>("Game/Particle");
			fx.name = "fx";
			fx.transform.parent = transform;
			fx.transform.localScale = Vector3.one;
			fx.image.SortingOrder = 30;
			fx.scale = Vector3.one;
			return fx;
		}

		/// <summary>
		/// Synchronous pre-fill: every FxObject already under this layer, including inactive ones,
		/// is pushed, then new ones are created until the total reaches maxCount. With 12 children
		/// and maxCount 40, 28 are created; with more children than maxCount, none are created and
		/// none removed.
		/// </summary>
		public void Init(int maxCount)
		{
			fxStack.Clear();
			fxActive.Clear();

			FxObject[] fxs = transform.GetComponentsInChildren<FxObject>(true);

			fxs.ToList().ForEach((f) => { Push(f); });

			int count = fxStack.Count + fxActive.Count;
			// count++ compares the old value, so the loop runs maxCount minus the starting count
			// times.
			while(count++ < maxCount)
				Push(CreateOne());
		}

		/// <summary>
		/// Same fill as Init with a fixed target of 40, spread over frames for a coroutine runner.
		/// After each creation, if more than 1/60 s of real time has passed since the batch began,
		/// it yields one frame and restarts the timer.
		/// </summary>
		public System.Collections.IEnumerator Initialize()
		{
			int maxCount = 40;

			fxStack.Clear();
			fxActive.Clear();
			FxObject[] fxs = transform.GetComponentsInChildren<FxObject>(true);

			fxs.ToList().ForEach((f) => { Push(f); });

			// realtimeSinceStartup keeps advancing within a frame and ignores timeScale, which a
			// per-frame time budget needs.
			float start_s = Time.realtimeSinceStartup;
			int count = fxStack.Count + fxActive.Count;
			while(count++ < maxCount)
			{
				Push(CreateOne());

				if(Time.realtimeSinceStartup - start_s > 1f / 60)
				{
					yield return null;
					start_s = Time.realtimeSinceStartup;
				}
			}
		}

		/// <summary>
		/// A null list is ignored; each element goes through Kill.
		/// </summary>
		public void KillList(List<FxObject> fxList)
		{
			if(fxList == null)
				return;

			foreach(FxObject fx in fxList)
				Kill(fx);
		}

		/// <summary>
		/// Tweens call this by name from OnComplete, with HOTween messaging this layer's GameObject
		/// and passing the effect, so renaming it breaks those callbacks. Killing tweens on both
		/// the transform and the FxObject first keeps looping spins or pulses from writing to an
		/// object once it is pooled.
		/// </summary>
		public void Kill(FxObject fx)
		{
			HOTween.Kill(fx.transform);
			HOTween.Kill(fx);
			Push(fx);
		}

		/// <summary>
		/// Picks the break effect from block.fx: normal1 throws one piece, normal2 and blockPack
		/// both throw two, none does nothing, and the other cases play a named clip at the block.
		/// </summary>
		public FxObject Add(Block block)
		{
			FxObject fx = null;

			switch(block.fx)
			{
				case Block.Fxs.none:
					break;

				case Block.Fxs.block:
					AddCustomEffect(block, "blockA");
					break;

				case Block.Fxs.normal1:
					AddBlockPiece(block);
					break;

				case Block.Fxs.normal2:
					AddBlockPiece(block);
					AddBlockPiece(block);
					break;

				case Block.Fxs.blockPack:
					AddBlockPiece(block);
					AddBlockPiece(block);
					break;

				case Block.Fxs.choco:
					AddCustomEffect(block, "choco");
					break;

				case Block.Fxs.rock1:
					// The clip name gets the block's Hp appended, so Hp 2 plays "rock2" at order
					// 30, offset 7 right and 96 down.
					AddCustomEffectWithHp(block, "rock", 30, 7, -96, 0);
					break;

				case Block.Fxs.ribbon:
					AddCustomEffect(block, "ribbon", -11, -68);
					break;

				case Block.Fxs.cream1:
					AddCustomEffect(block, "cream");
					break;

				case Block.Fxs.jelly1:
					AddCustomEffectWithHp(block, "jelly", 5, 4, -33, 0);
					break;
			}

			return fx;
		}

		/// <summary>
		/// The inner and outer variants differ only in starting scale, 2.6 versus 4.4.
		/// </summary>
		public FxObject AddAutoInnerEffect(int column, int row)
		{
			return AddAutoOuterEffect(column, row, 0.3f, 2.6f, 30);
		}

		public FxObject AddAutoOuterEffect(int column, int row)
		{
			return AddAutoOuterEffect(column, row, 0.3f, 4.4f, 30);
		}

		/// <summary>
		/// Highlight sprite at order 5, beneath the default effects at 30. Over time_s it fades to
		/// 0 and shrinks to 90% of its scale (2.6 to 2.34 for the inner variant), then Kill returns
		/// it.
		/// </summary>
		public FxObject AddAutoOuterEffect(int column, int row, float time_s, float scale, float rotation)
		{
			FxObject fx = Pull();
			fx.sprite = "block_highlight";
			fx.transform.localPosition = ConvertFxPosition(BlockUtil.Unit2Pos(column, row));
			fx.image.SortingOrder = 5;
			fx.scale = Vector3.one * scale;
			fx.rotation = rotation;

			HOTween.To(fx, time_s, new TweenParms().
				Prop("alpha", 0).
				Prop("scale", Vector3.one * scale * 0.9f).
				Ease(EaseType.Linear).
				OnComplete(gameObject, "Kill", fx));

			return fx;
		}

		public FxObject AddAutoBlockHighlight(int column, int row)
		{
			return AddBlockHighlight(column, row, 0.4f);
		}

		/// <summary>
		/// Same fade as the outer effect, but at unit scale with no shrink or rotation.
		/// </summary>
		public FxObject AddBlockHighlight(int column, int row, float time_s)
		{
			FxObject fx = Pull();
			fx.sprite = "block_highlight";
			fx.transform.localPosition = ConvertFxPosition(BlockUtil.Unit2Pos(column, row));
			fx.image.SortingOrder = 5;
			fx.scale = Vector3.one;

			HOTween.To(fx, time_s, new TweenParms().
				Prop("alpha", 0).
				Ease(EaseType.Linear).
				OnComplete(gameObject, "Kill", fx));

			return fx;
		}

		/// <summary>
		/// Places and skins a pooled object with no animation or timeout, so the caller must Kill
		/// it.
		/// </summary>
		public FxObject AddCustom(string sprite, int column, int row)
		{
			FxObject fx = Pull();
			fx.transform.localPosition = ConvertFxPosition(BlockUtil.Unit2Pos(column, row));
			fx.sprite = sprite;
			return fx;
		}

		public FxObject AddCustomEffect(Block block, string effectName, int order)
		{
			return AddCustomEffect(block, effectName, order, 0, 0, 0);
		}

		public FxObject AddCustomEffect(Block block, string effectName)
		{
			return AddCustomEffect(block, effectName, 30, 0, 0, 0);
		}

		public FxObject AddCustomEffect(Block block, string effectName, int dx, int dy)
		{
			return AddCustomEffect(block, effectName, 30, dx, dy, 0);
		}

		/// <summary>
		/// The position is the block's local position plus (dx, dy), with z zeroed. The
		/// clip-completed callback returns the object to the pool, so the clip's length sets its
		/// lifetime.
		/// </summary>
		public FxObject AddCustomEffect(Block block, string effectName, int order, int dx, int dy, float angle)
		{
			FxObject fx = Pull();
			fx.transform.localPosition = ConvertFxPosition(block.transform.localPosition + new Vector3(dx, dy));
			fx.rotation = angle;
			fx.image.SortingOrder = order;

			fx.Play(effectName, (a, b) => {
				Kill(fx);
			});

			return fx;
		}

		public FxObject AddCustomEffectWithHp(Block block, string effectName, int order, int dx, int dy, float angle)
		{
			// block.Hp is appended as text, so "jelly" with Hp 3 becomes "jelly3".
			return AddCustomEffect(block, effectName + block.Hp, order, dx, dy, angle);
		}

		/// <summary>
		/// A "rainbowLine" clip grows from fromBlock for 0.4 s. Over the next 0.5 s it shrinks,
		/// slides to toBlock and fades, and Kill runs at 0.9 s.
		/// </summary>
		public FxObject AddRainbowLine(Block fromBlock, Block toBlock)
		{
			FxObject fx = Pull();
			Vector3 dir = toBlock.transform.localPosition - fromBlock.transform.localPosition;
			// Subtracting 90 aligns the sprite's up axis with dir: dir (0, 100) gives 90 - 90 = 0,
			// and dir (100, 0) gives -90.
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
			float dist = dir.magnitude;
			// A length of 630 maps to a full y-scale of 1. A 315-unit gap gives ratio 0.5, a start
			// scale of (0.5, 0.025) and a peak of (1, 0.5).
			float ratio = dist / 630;

			fx.transform.localPosition = ConvertFxPosition(fromBlock.transform.localPosition);
			fx.rotation = angle;
			fx.scale = new Vector3(0.5f, 0.05f * ratio);
			// A null callback clears any completion callback left from the object's last use, so
			// only the tween's OnComplete returns it.
			fx.Play("rainbowLine", null);

			// Both tweens start now; the second one's 0.4 s delay places it right after the first.
			HOTween.To(fx, 0.4f, new TweenParms().
				Prop("alpha", 1).
				Prop("scale", new Vector3(1, 1 * ratio)).
				Ease(EaseType.EaseOutQuart));

			HOTween.To(fx, 0.5f, new TweenParms().
				Prop("alpha", 0).
				Prop("scale", new Vector3(0.5f, 0.05f * ratio)).
				Prop("position", toBlock.transform.localPosition).
				Delay(0.4f).
				Ease(EaseType.EaseOutQuart).
				OnComplete(gameObject, "Kill", fx));

			return fx;
		}

		/// <summary>
		/// Moves a "stick" clip along column col, from 47 units beyond row 0 to 47 units beyond the
		/// last row, over Row times StickEffectFactor seconds.
		/// </summary>
		public FxObject AddStickEffect(int col)
		{
			FxObject fx = Pull();

			Vector3 fromPos = ConvertFxPosition(BlockUtil.Unit2Pos(col, 0) - new Vector3(0, 47));
			Vector3 toPos = ConvertFxPosition(BlockUtil.Unit2Pos(col, BlockConfig.Row - 1) + new Vector3(0, 47));
			float t = BlockConfig.Row * BlockConfig.StickEffectFactor;

			fx.alpha = 0;
			fx.position = fromPos;
			fx.image.SortingOrder = 30;

			fx.Play("stick", null);

			HOTween.To(fx, 0.2f, new TweenParms().
				Prop("alpha", 1));

			HOTween.To(fx, t, new TweenParms().
				Prop("position", toPos).
				Ease(EaseType.Linear).
				OnComplete(gameObject, "Kill", fx));

			// Delaying the fade-out by t - 0.2 makes it end exactly when the move ends and Kill
			// fires.
			HOTween.To(fx, 0.2f, new TweenParms().
				Prop("alpha", 0).
				Delay(t - 0.2f));

			return fx;
		}

		/// <summary>
		/// Starts 90 units below the cell, fades in over 0.3 s and fades out between 0.8 s and 1.2
		/// s. The clip's completion, not the fade, returns it to the pool.
		/// </summary>
		public FxObject AddSpoonEffect(int col, int row)
		{
			FxObject fx = Pull();
			fx.alpha = 0;
			fx.position = ConvertFxPosition(BlockUtil.Unit2Pos(col, row) - new Vector3(0, 90));
			fx.image.SortingOrder = 30;

			fx.Play("spoon", (a, b) => {
				Kill(fx);
			});

			HOTween.To(fx, 0.3f, new TweenParms().
				Prop("alpha", 1));
			HOTween.To(fx, 0.4f, new TweenParms().
				Prop("alpha", 0).
				Delay(0.8f));

			return fx;
		}

		/// <summary>
		/// Flies in from one window width left of and 200 below the cell. Over 0.8 s, X moves
		/// linearly, Y moves with EaseInBack and rotation goes from 20 to 0. A fade from 1.2 s to
		/// 1.4 s then ends in Kill.
		/// </summary>
		public FxObject AddMagicEffect(int col, int row)
		{
			FxObject fx = Pull();
			Vector3 pos = ConvertFxPosition(BlockUtil.Unit2Pos(col, row));
			Vector3 fromPos = pos - new Vector3(ProjectN.Window.WindowSize.Width, 200);
			fx.position = fromPos;
			fx.rotation = 20;
			fx.image.SortingOrder = 30;

			fx.Play("magic", null);

			HOTween.To(fx, 0.8f, new TweenParms().
				Prop("Y", pos.y).
				Ease(EaseType.EaseInBack, 1));

			HOTween.To(fx, 0.8f, new TweenParms().
				Prop("X", pos.x).
				Prop("rotation", 0).
				Ease(EaseType.Linear));

			HOTween.To(fx, 0.2f, new TweenParms().
				Prop("alpha", 0).
				OnComplete(gameObject, "Kill", fx).
				Delay(1.2f));

			return fx;
		}

		/// <summary>
		/// Return to the pool comes from the clip's completion; Kill also stops the scale tween if
		/// the clip ends first.
		/// </summary>
		public FxObject AddLineBigEffect(Block block, int dx, int dy)
		{
			FxObject fx = AddCustomEffect(block, "lineBig_" + block.Color, 30, 0, 0, BlockUtil.GetAngle(dx, dy));

			HOTween.To(fx, 0.4f, new TweenParms().
				Prop("scale", Vector3.one * 2.4f).
				Ease(EaseType.EaseOutBack));

			return fx;
		}

		/// <summary>
		/// Sets the world position, unlike the local positions used elsewhere, and returns to the
		/// pool when the 0.25 s scale-up completes.
		/// </summary>
		public FxObject AddLineBigEffect2(Block block, int dx, int dy)
		{
			FxObject fx = Pull();
			fx.sprite = BlockUtil.SpriteName(Block.Effects.Line, block.Color);
			fx.image.SortingOrder = 31;
			fx.transform.position = ConvertFxPosition(block.transform.position);
			fx.rotation = BlockUtil.GetAngle(dx, dy);

			HOTween.To(fx, 0.25f, new TweenParms().
				Prop("scale", Vector3.one * 2.4f).
				Ease(EaseType.EaseOutBack).
				OnComplete(gameObject, "Kill", fx));

			return fx;
		}

		public FxObject AddLineEffect(Block block, int dx, int dy)
		{
			return AddCustomEffect(block, "line_" + block.Color, 30, 0, 0, BlockUtil.GetAngle(dx, dy));
		}

		public FxObject AddCircleEffect(Block block)
		{
			return AddCustomEffect(block, "circle", 31);
		}

		public FxObject AddCircleBigEffect(Block block)
		{
			FxObject fx = AddCustomEffect(block, "circle", 31);

			HOTween.To(fx, 0.4f, new TweenParms().
				Prop("scale", Vector3.one * 1.3f).
				Ease(EaseType.EaseOutBack));

			return fx;
		}

		/// <summary>
		/// A pulsing dot at order 32. Its yoyo loop never ends, so the caller must Kill it; the
		/// same holds for the connect, over and fake markers below.
		/// </summary>
		public FxObject AddBlockCircle(Block b)
		{
			FxObject fx = Pull();

			Transform trans = b.transform;
			fx.image.SortingOrder = 32;
			fx.sprite = "line_dot";
			fx.transform.position = ConvertFxPosition(trans.position);

			HOTween.To(fx, 0.6f, new TweenParms().
				Prop("scale", Vector3.one * 1.1f).
				Loops(-1, LoopType.Yoyo));

			return fx;
		}

		public FxObject AddWarp(int col, int row, bool upward)
		{
			FxObject fx = Pull();
			float moveDy = 57;
			fx.sprite = upward ? "block_warp1" : "block_warp";
			fx.image.SortingOrder = 5;
			fx.transform.localPosition = ConvertFxPosition(BlockUtil.Unit2Pos(col, row) + new Vector3(0, upward ? moveDy : -moveDy));
			return fx;
		}

		/// <summary>
		/// A line drawn midway between two blocks that pulses in width until killed.
		/// </summary>
		public FxObject AddBlockConnect(Block b1, Block b2)
		{
			FxObject fx = Pull();

			Transform trans1 = b1.transform;
			Transform trans2 = b2.transform;

			Vector3 dir = trans2.position - trans1.position;
			// Atan2(x, -y) measures the angle from straight down: b2 directly below b1 gives 0,
			// and b2 to the right gives 90.
			float angle = Mathf.Atan2(dir.x, -dir.y) * Mathf.Rad2Deg;

			fx.sprite = "line_line";
			fx.rotation = angle;
			fx.transform.position = ConvertFxPosition((trans1.position + trans2.position) / 2);

			HOTween.To(fx, 0.6f, new TweenParms().
				Prop("scale", new Vector3(1.1f, 1)).
				Loops(-1, LoopType.Yoyo));

			return fx;
		}

		/// <summary>
		/// An overlay at order 33, above the dot and line markers.
		/// </summary>
		public FxObject AddBlockOver(Block b)
		{
			FxObject fx = Pull();

			Transform trans = b.transform;
			fx.sprite = "line_over";
			fx.image.SortingOrder = 33;
			fx.transform.position = ConvertFxPosition(trans.position);

			HOTween.To(fx, 0.6f, new TweenParms().
				Prop("scale", Vector3.one * 1.1f).
				Loops(-1, LoopType.Yoyo));

			return fx;
		}

		/// <summary>
		/// The block's effect sprite at 70% scale, pulsing to 77%, at order 34, above the other
		/// markers.
		/// </summary>
		public FxObject AddBlockFake(Block b, int dx, int dy, Block.Effects effect)
		{
			FxObject fx = Pull();

			Transform trans = b.transform;
			fx.sprite = BlockUtil.SpriteName(effect, b.Color);
			fx.image.SortingOrder = 34;
			fx.transform.position = ConvertFxPosition(trans.position);
			fx.rotation = BlockUtil.GetAngle(dx, dy);
			fx.scale = Vector3.one * 0.7f;

			HOTween.To(fx, 0.6f, new TweenParms().
				Prop("scale", Vector3.one * 1.1f * 0.7f).
				Loops(-1, LoopType.Yoyo));

			return fx;
		}

		public FxObject AddBlockFake10(Block b)
		{
			FxObject fx = Pull();

			Transform trans = b.transform;
			fx.sprite = BlockUtil.SpriteName(Block.Effects.Rainbow, Block.Colors.none);
			fx.image.SortingOrder = 34;
			fx.transform.position = ConvertFxPosition(trans.position);
			fx.scale = Vector3.one * 0.7f;

			HOTween.To(fx, 0.6f, new TweenParms().
				Prop("scale", Vector3.one * 1.1f * 0.7f).
				Loops(-1, LoopType.Yoyo));

			return fx;
		}

		/// <summary>
		/// Each piece gets a random integer offset rx, ry in [-50, 50) around the block. rx also
		/// sets both spin and drift: rx 20 spins it 20 degrees and drifts it 40 right while it
		/// falls 900 units.
		/// </summary>
		public FxObject AddBlockPiece(Block block, string spriteName)
		{
			FxObject fx = Pull();

			Transform blockTrans = block.transform;
			int rx = UnityEngine.Random.Range(-50, 50);
			int ry = UnityEngine.Random.Range(-50, 50);

			fx.sprite = spriteName;
			fx.transform.position = ConvertFxPosition(blockTrans.position);
			fx.transform.localPosition += new Vector3(rx, ry);

			// A random extra of up to 0.2 s on every duration staggers pieces thrown at the same
			// time.
			float delay = UnityEngine.Random.Range(0f, 0.2f);

			HOTween.To(fx.transform, 1 + delay, new TweenParms().
				Prop("rotation", new Vector3(0, 0, rx), true).
				Ease(EaseType.Linear));

			// EaseInBack dips the piece upward before it drops; this fall's completion triggers
			// Kill.
			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("Y", -900, true).
				Ease(EaseType.EaseInBack, 1).
				OnComplete(gameObject, "Kill", fx));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("X", 2 * rx, true).
				Ease(EaseType.Linear));

			return fx;
		}

		/// <summary>
		/// A half-size copy of the block's sprite that spins endlessly, falls 900 units and drifts
		/// up to 100 units sideways. Only the fall's OnComplete ends it, and Kill then stops the
		/// endless spin.
		/// </summary>
		public FxObject AddBlockPiece(Block block)
		{
			FxObject fx = Pull();
			Transform blockTrans = block.transform;
			fx.sprite = BlockUtil.SpriteName(block);
			fx.transform.position = ConvertFxPosition(blockTrans.position);
			fx.scale = Vector3.one * 0.5f;
			float delay = UnityEngine.Random.Range(0f, 0.2f);

			HOTween.To(fx.transform, 1 + delay, new TweenParms().
				Prop("rotation", new Vector3(0, 0, 360), true).
				Loops(-1, LoopType.Restart).
				Ease(EaseType.Linear));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("Y", -900, true).
				Ease(EaseType.EaseInBack).
				OnComplete(gameObject, "Kill", fx));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("X", UnityEngine.Random.Range(-100, 100), true).
				Ease(EaseType.Linear));

			return fx;
		}

		/// <summary>
		/// Fades out and drifts up to 100 units on each axis over exactly 1 s, then Kill runs from
		/// the Y tween.
		/// </summary>
		public FxObject AddBlockPiece2(Block block)
		{
			FxObject fx = Pull();

			Transform blockTrans = block.transform;
			fx.sprite = BlockUtil.SpriteName(block);
			fx.transform.position = ConvertFxPosition(blockTrans.position);
			fx.scale = Vector3.one * 0.5f;
			int delay = 0;

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("alpha", 0).
				Ease(EaseType.Linear));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("X", UnityEngine.Random.Range(-100, 100), true).
				Ease(EaseType.Linear));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("Y", UnityEngine.Random.Range(-100, 100), true).
				Ease(EaseType.Linear).
				OnComplete(gameObject, "Kill", fx));

			return fx;
		}

		/// <summary>
		/// Like AddBlockPiece, but with a given sprite and world position, a circular ease-in fall,
		/// up to 200 units of drift and a fade to alpha 0.
		/// </summary>
		public FxObject AddFallingTile(string spriteName, Vector3 pos)
		{
			FxObject fx = Pull();

			fx.sprite = spriteName;
			fx.transform.position = ConvertFxPosition(pos);

			float delay = UnityEngine.Random.Range(0f, 0.2f);

			HOTween.To(fx.transform, 1 + delay, new TweenParms().
				Prop("rotation", new Vector3(0, 0, 360), true).
				Loops(-1, LoopType.Restart).
				Ease(EaseType.Linear));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("Y", -900, true).
				Ease(EaseType.EaseInCirc).
				OnComplete(gameObject, "Kill", fx));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("X", UnityEngine.Random.Range(-200, 200), true).
				Ease(EaseType.Linear));

			HOTween.To(fx, 1 + delay, new TweenParms().
				Prop("alpha", 0).
				Ease(EaseType.Linear));

			return fx;
		}

		public void AddText(string spriteName)
		{
			AddText(spriteName, 0.6f, 1);
		}

		/// <summary>
		/// Slides a banner from one window height below to the centre in transTime_s, holds it for
		/// waitTime_s, then slides it out to one height above. The exit tween's delay is the entry
		/// time plus the hold. With the defaults 0.6 and 1, it leaves at 1.6 s and is killed at 2.2
		/// s.
		/// </summary>
		public void AddText(string spriteName, float transTime_s, float waitTime_s)
		{
			FxObject fx = Pull();

			fx.sprite = spriteName;
			fx.position = new Vector3(0, -ProjectN.Window.WindowSize.Height);
			fx.image.SortingOrder = 40;
			// Scale is the inverse of BoardScale; a BoardScale of 0.8 gives 1.25.
			fx.scale = Vector3.one / BlockConfig.BoardScale;

			HOTween.To(fx, transTime_s, new TweenParms().
				Prop("position", new Vector3(0, 0)).
				Ease(EaseType.EaseOutBack, 0.4f));

			HOTween.To(fx, transTime_s, new TweenParms().
				Prop("position", new Vector3(0, ProjectN.Window.WindowSize.Height)).
				Delay(transTime_s + waitTime_s).
				Ease(EaseType.EaseInBack, 0.4f).
				OnComplete(gameObject, "Kill", fx));
		}

		/// <summary>
		/// Fades in over 0.6 s and then stays until the caller Kills it.
		/// </summary>
		public FxObject AddBlocker(int col, int row)
		{
			FxObject fx = Pull();
			fx.sprite = "block_blocker";
			fx.position = ConvertFxPosition(BlockUtil.Unit2Pos(col, row));
			fx.alpha = 0;

			HOTween.To(fx, 0.6f, "alpha", 1f);

			return fx;
		}

		/// <summary>
		/// Shows a score label with two text colours. It pops from scale 0 to 1 over 0.4 s after
		/// delayTime_s, rises 30 units over 1.2 s starting at once, and shrinks away from 1 +
		/// delayTime_s. With a delay of 0.5, it grows from 0.5 to 0.9 s and vanishes from 1.5 to
		/// 1.7 s.
		/// </summary>
		public void AddScore(Vector3 position, int score, float delayTime_s, Color color, Color color2)
		{
			FxLblObject fx = fxLblStack.Pop();
			// Drops the score when the pool yields no label.
			if(fx == null)
				return;

			OOO.Active(fx, true);
			fx.text.text = score.ToString();
			fx.text.scale = Vector3.zero;
			fx.transform.position = ConvertFxPosition(position);
			fx.text.color = color;
			fx.text.color2 = color2;

			HOTween.To(fx.text, 0.4f, new TweenParms().
				Prop("scale", Vector3.one).
				Delay(delayTime_s).
				Ease(EaseType.EaseOutBack));

			HOTween.To(fx.transform, 1.2f, new TweenParms().
				Prop("localPosition", new Vector3(0, 30), true).
				Ease(EaseType.Linear));

			HOTween.To(fx.text, 0.2f, new TweenParms().
				Prop("scale", Vector3.zero).
				Delay(1 + delayTime_s).
				Ease(EaseType.Linear).
				OnComplete(gameObject, "EndLblAnimation", fx));
		}

		/// <summary>
		/// The label counterpart of Kill, also invoked by name through OnComplete.
		/// </summary>
		public void EndLblAnimation(FxLblObject fx)
		{
			HOTween.Kill(fx.transform);
			HOTween.Kill(fx);
			OOO.Active(fx, false);
			fxLblStack.Push(fx);
		}

		/// <summary>
		/// Flattens z to 0 so every effect lies in this layer's plane.
		/// </summary>
		Vector3 ConvertFxPosition(Vector3 pos)
		{
			pos.z = 0;
			return pos;
		}
	}
}
