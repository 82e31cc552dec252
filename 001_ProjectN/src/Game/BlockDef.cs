/*
 * Static table of traits per block type: whether it moves, can be dragged or lets others pass
 * through, plus its layer, color, tween and effect. Get fills the table on first use by calling
 * Init, and later calls only look entries up. Fields an entry leaves out keep their defaults,
 * false for the flags and the zero value of each enum; no entry sets color.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectN.Game
{
	public class BlockDef
	{
		public bool movable = false;

		public bool drag = false;

		public bool passThrough = false;

		public Block.Layers layer;

		public Block.Colors color;
		
		public Block.Tweens tween;

		public Block.Fxs fx;
	}

	public class BlockDefProvider
	{
		/// <summary>
		/// Filled once; calling Init() again throws, because Dictionary.Add rejects a key already
		/// present.
		/// </summary>
		public static Dictionary<Block.Types, BlockDef> infoDic = null;
		
		public static void Init()
		{
			Init(Block.Types.back, new BlockDef {
				passThrough = true,
            });
			
			Init(Block.Types.block, new BlockDef {
				movable = true,
				drag = true,
				layer = Block.Layers.L2,
				tween = Block.Tweens.normal,
				fx = Block.Fxs.block
            });
			
			Init(Block.Types.bomb, new BlockDef {
				movable = true,
				drag = true,
				layer = Block.Layers.L2,
				tween = Block.Tweens.scaleBack
            });
			
			Init(Block.Types.jelly, new BlockDef {
				passThrough = true,
				layer = Block.Layers.L1,
				tween = Block.Tweens.immediate,
				fx = Block.Fxs.jelly1
            });

			Init(Block.Types.rock, new BlockDef {
				layer = Block.Layers.L2,
				fx = Block.Fxs.rock1
            });

			Init(Block.Types.ribbon, new BlockDef {
				passThrough = true,
				layer = Block.Layers.L3,
				tween = Block.Tweens.immediate,
				fx = Block.Fxs.ribbon
            });

			Init(Block.Types.choco, new BlockDef {				
				layer = Block.Layers.L2,
				tween = Block.Tweens.immediate,
				fx = Block.Fxs.choco
            });

			Init(Block.Types.cream, new BlockDef {
				movable = true,
				layer = Block.Layers.L2,
				tween = Block.Tweens.immediate,
				fx = Block.Fxs.cream1
            });

			Init(Block.Types.mouse, new BlockDef {				
				movable = true,
				drag = true,
				layer = Block.Layers.L2,
				tween = Block.Tweens.normal,
				fx = Block.Fxs.blockPack
            });

			Init(Block.Types.collection1, new BlockDef {
				movable = true,
				layer = Block.Layers.L2,
				tween = Block.Tweens.normal,
				fx = Block.Fxs.blockPack
            });

			Init(Block.Types.collection2, new BlockDef {
				movable = true,
				layer = Block.Layers.L2,
				tween = Block.Tweens.normal,
				fx = Block.Fxs.blockPack
            });
		}

		/// <summary>
		/// Registers one type; the first call creates the dictionary.
		/// </summary>
		public static void Init(Block.Types key, BlockDef blockDef)
		{
			if (infoDic == null){
				infoDic = new Dictionary<Block.Types, BlockDef>();
			}
			infoDic.Add(key, blockDef);
		}

		/// <summary>
		/// Fills the table lazily; a type that has no entry throws KeyNotFoundException.
		/// </summary>
		public static BlockDef Get(Block.Types type)
		{
			if (infoDic == null){
				Init();
			}
			return infoDic[type];
		}
	}
	
}
