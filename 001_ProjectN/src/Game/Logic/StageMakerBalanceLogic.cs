/*
 * Picks the move an automatic player makes on the stage-maker board: either a same-colour chain
 * found by depth-first search, or a pair of neighbouring special blocks that can be mixed. Init
 * must run first to hand over the stage, container, block logic and stage data. GetBlockChain then
 * copies the draggable blocks into a column-by-row grid, and both searches write their best result
 * into the shared chain and score fields instead of returning it. The scoring methods read the
 * live container and the stage mode to weigh bomb blocks, jelly cells, nearby obstacles and
 * collection items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace ProjectN.Game.Logic
{
	public class StageMakerBalanceLogic
	{
		/// <summary>
		/// Best same-colour chain found during the current GetBlockChain call, with its score; it
		/// is replaced only by a higher score, or by a longer chain at an equal score.
		/// </summary>
		List<Block> longestBlockChain = new List<Block>();
		int longestBlockScore = 0;

		/// <summary>
		/// Best mixable pair and its score; the comparison is strict, so on a tie the first pair
		/// found is kept.
		/// </summary>
		List<Block> mixBlockChain = new List<Block>();
		int mixBlockScore = 0;


		protected

		StageLogic stage;

		protected

		BlockContainer container;

		protected

		BlockLogic logic;

		protected

		StageData data;


		public

		void Init(
			StageLogic		stage
		,	BlockContainer	container
		,	BlockLogic		logic
		,	StageData		data
		)
		{
			this.stage		= stage;
			this.container	= container;
			this.logic	= logic;
			this.data	= data;
		}

		/**
		 * 드래그 할 수 있는 블록 검색 및 갱신
		 */
		public

		List<Block>
		GetBlockChain()
		{
			// A cell holds a block only when the block can be dragged and no ribbon covers the
			// cell; every other cell stays null, and both searches treat null as a wall. The array
			// size follows the static BlockConfig dimensions at the time of the call.
			Block[,] draggableBlocks = new Block[ BlockConfig.Column, BlockConfig.Row ];

			logic.Foreach( (int col, int row, Block block) =>
			{
				if( block != null && block.CanDrag && ! logic.IsThereRibbon( col, row ) )
				{
					draggableBlocks[ col, row ] = block;
				}
			});

			// Results from the previous call are cleared so that each call reflects only the
			// current board.
			this.longestBlockChain.Clear();
			this.longestBlockScore = 0;

			this.mixBlockChain.Clear();
			this.mixBlockScore = 0;

			for(int c = 0; c < BlockConfig.Column; ++ c)
			{
				for(int r = 0; r < BlockConfig.Row; ++ r)
				{
					Block blk = draggableBlocks[c, r];

					if ( blk != null )
					{
						GetDraggableMixBlocks( c, r, draggableBlocks);
					}
				}
			}

			for(int c = 0; c < BlockConfig.Column; ++ c)
			{
				for(int r = 0; r < BlockConfig.Row; ++ r)
				{
					Block blk = draggableBlocks[c, r];

					if ( blk != null )
					{
						GetDraggableBlocks( c, r, draggableBlocks, blk.Color);
					}
				}
			}

			// The mix pair wins only when no chain scored above zero. Example: a chain score of 0
			// and a Line+Rainbow pair scoring 17 returns the pair, while a chain score of 3
			// returns the chain whatever the pair scores. When neither search found anything, the
			// returned list is empty.
			if ( longestBlockScore == 0 && mixBlockScore > 0 )
			{
				return mixBlockChain;
			}

			return longestBlockChain;
		}

		protected

		void
		GetDraggableMixBlocks(
			int		column,
			int		row,
			Block[,] con
		)
		{
			var b1 = con[ column, row ];
			Block b2 = null;

			// The closure captures b2 and reassigns it on each neighbour check; out-of-range and
			// empty cells are skipped.
			Action< int, int > check =(int c, int r) =>
			{
				if( BlockUtil.CheckRange( c, r ) )
				{
					b2	= con[ c, r ];

					if ( b1 == null || b2 == null ) return;

					int score = GetScoreMix(b1, b2);

					if(score > mixBlockScore)
					{
						mixBlockChain = new List<Block>(){ b1, b2 };
						mixBlockScore = score;
					}
				}
			};

			// Columns alternate their vertical offset by parity, so the right-hand neighbours sit
			// at rows row+offset and row-1+offset. Only up and the two right-hand neighbours are
			// checked. The other three directions are covered when the scan treats the
			// neighbouring cell as b1: for even column 2, cell (3,r) looks left at (2,r+1) and
			// (2,r).
			var offset	= column % 2;	//	홀수 짝수

			check( column, row + 1 );						//	상
			check( column + 1, row + offset );				//	우상
			check( column + 1, row - 1 + offset );			//	우하
		}


		/**
		 * 갱신된 배열에서 중복 체크
		 * 중복 되지 않으면 블록 리스트 반환
		 */
		protected

		List<Block>
		GetDraggableBlocks(
			int				column,
			int				row,
			Block[,]		con,
			Block.Colors	color
		)
		{
			// track stores, for each cell, the path length at which the search last entered it; a
			// fresh array for each start cell keeps the starts independent.
			var ret		=	new List<Block>();

			var track	=	new int[ BlockConfig.Column, BlockConfig.Row ];

			GetDraggableBlocks( column, row, con, track, color, ret );

			return ret;
		}


		/// <summary>
		/// Depth-first search over same-colour neighbours. It extends the path in ret, scores the
		/// path once it reaches BlockConfig.Match blocks, and recurses into the six neighbours. On
		/// the way back it removes its own block, so ret holds only the current path.
		/// </summary>
		protected

		void
		GetDraggableBlocks(
			int column,
			int row,
			Block[,]		con,
			int[,]			track,
			Block.Colors	color,
			List<Block>		ret
		)
		{
			if( ! BlockUtil.CheckRange( column, row ) ) return;

			var block		=	con[ column, row ];

			if ( block == null || ! block.Color.Contain(color) ) return;

			// ret.Contains stops a path from revisiting its own cells. The track test prunes a
			// cell already entered by an equal or longer path: a cell entered at length 4 stores
			// 4, so a later path reaching it at length 4 stops, while one reaching it at length 5
			// continues.
			if ( ret.Contains(block) ) return;
			if ( ret.Count + 1 <= track[column,row] ) return;

			track[column,row] = ret.Count + 1;
			ret.Add( block );

			if ( ret.Count >= BlockConfig.Match )
			{
				int score = GetScore( ret );

				if (
					(score ==  longestBlockScore && ret.Count		> longestBlockChain.Count )
				 || (score >  longestBlockScore)
				)
				{
					// The path is copied because ret keeps changing as the search backtracks.
					this.longestBlockChain	= ret.Select(x=>x).ToList();
					this.longestBlockScore	= score;
				}
			}

			var offset	= column % 2;	//	홀수 짝수

			//	서
			GetDraggableBlocks( column - 1, row + offset, con, track, color, ret );
			GetDraggableBlocks( column - 1, row - 1 + offset, con, track, color, ret );
			//	남
			GetDraggableBlocks( column, row - 1, con, track, color, ret );
			//	북
			GetDraggableBlocks( column, row + 1, con, track, color, ret );
			//	동
			GetDraggableBlocks( column + 1, row + offset, con, track, color, ret );
			GetDraggableBlocks( column + 1, row - 1 + offset, con, track, color, ret );
			ret.Remove( block );
		}

		public
		int GetScore(List<Block> blockList)
		{
			// In Collect mode the score is each block's cell score plus 100 for every chain block
			// whose row+1 cell holds a collection item. Other modes add the cell scores to the
			// obstacle points of the cells that BlockUtil.FindNearBlockList returns around the
			// chain.
			if( data.ModeType == ModeTypes.Collect )
			{
				return	blockList.Sum( x => this.GetScoreSpot( x.Column, x.Row ) ) +
						blockList.Sum( x => this.GetScoreSpotInCollectMode( x.Column, x.Row ) );
			} else
			{
				var	nearBlockList = BlockUtil.FindNearBlockList( blockList );

				return	blockList.Sum( x => this.GetScoreSpot( x.Column, x.Row ) ) +
						nearBlockList.Sum( x => this.GetScoreSpotNear( x.Column, x.Row ) );
			}
		}

		public
		int GetScoreSpot(int column, int row)
		{
			var spot = 0;

			var mode	=	this.data.ModeType;

			// A bomb block adds 100 in every mode, and a jelly obstacle adds 1 only in Jelly mode.
			// Example: three chain blocks on jelly in Jelly mode, one of them a bomb, score 103 in
			// total.
			var block = container.GetBlock( column, row	);
			var obstacle = container.GetTopObstacle2( column, row );

			switch(mode)
			{
				case ModeTypes.Jelly:
				{
					if (obstacle && obstacle.Type == Block.Types.jelly) ++spot;
					break;
				}
			}

			// 폭탄 블록
			if(block && block.Type == Block.Types.bomb)		spot += 100;
			return spot;
		}

		public

		int
		GetScoreSpotNear(
			int column,
			int row
		)
		{
			var spot	= 0;

			var block	= container.GetTopObstacle2( column, row );

			// Points follow the top obstacle's type: choco 4, cream 3, rock 2, ribbon 1, anything
			// else 0.
			if( block == null ) return 0;

			// 방해물처럼 특수블럭주변으로 갈경우 그만큼 가산점
			if ( block != null )
			{
				if		( block.Type == Block.Types.choco	)	spot += 4;
				else if	( block.Type == Block.Types.cream	)	spot += 3;
				else if ( block.Type == Block.Types.rock	)	spot += 2;
				else if ( block.Type == Block.Types.ribbon	)	++spot;
			}

			return spot;
		}


		public

		int
		GetScoreSpotInCollectMode(
			int column,
			int row
		)
		{
			var blockBelow = container.GetBlock( column, row+1 );

			if ( blockBelow != null )
			{
				if ( blockBelow.Type == Block.Types.collection1
						|| blockBelow.Type == Block.Types.collection2
				)
				{
					return 100;
				}
			}

			return 0;
		}


		//	믹스는 얼추 계산해본다면 단일 특수블럭 발동에 드는 주변 장애물 개수가 4~6개 제거되는데 비해서
		//	2개의 특수블럭이 섞이는 경우에는 일자는 7, 4방향은 10개가 제거되게 됩니다.
		//	T.T 무지개는 15개가 됩니다!
		public

		int
		GetScoreMix(
			Block b1,
			Block b2
		)
		{
			// A pair scores only if LogicUtil.IsMixDrag accepts the two effects; its score is then
			// the sum of both blocks' weights, so Line with Rainbow gives 7 + 10 = 17.
			if ( LogicUtil.IsMixDrag( b1.Effect, b2.Effect ) )
			{
				return
					GetScoreMix( b1 )
				+	GetScoreMix( b2 )
				;
			} else
			{
				return 0;
			}
		}

		public

		int
		GetScoreMix(
			Block b
		)
		{
			var score = 0;

			// Only blocks of type block carry a weight; any other type or effect gives 0.
			if ( b.Type == Block.Types.block )
			{
				switch( b.Effect )
				{
					case Block.Effects.Auto		:	score += 4;		break;
					case Block.Effects.Line		:	score += 7;		break;
					case Block.Effects.Rainbow	:	score += 10;	break;
				}
			}

			return score;
		}
	}
}
