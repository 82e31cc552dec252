/*
 * Records one cell passed during a drag: its position, its block, effects shown on it and the
 * effect it may turn into.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectN.Game
{
	public class DraggedCell
	{
	    public int col = 0;

	    public int row = 0;

	    public Block block;

		public List<FxObject> fxs;

		public Block.Effects toConvert = Block.Effects.None;

		public DraggedCell()
		{
			this.fxs = new List<FxObject>();
		}
	}
}
