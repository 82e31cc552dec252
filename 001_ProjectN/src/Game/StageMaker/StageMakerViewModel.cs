/*
 * Shows the board being edited in the stage maker and keeps the placed tiles in three lists:
 * ordinary tiles, warps and tutorial markers. Push methods create a tile prefab at a grid cell
 * with a pop-in tween, and Pop methods remove it with a falling effect; lookups by cell return the
 * most recently pushed tile there. Tutorial tiles are not pushed directly but rebuilt from
 * tutorialData.dragList through the map from drag entries to tiles. UpdateMapSize changes the
 * static board dimensions and redraws everything.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Holoville.HOTween;

namespace ProjectN.Game.StageMaker
{
	public class StageMakerViewModel : MonoBehaviour
	{
		public FxLayer				Fx;

		public tk2dSpriteCollectionData		spriteCollection;
		public tk2dStaticSpriteBatcher		batcher;

		public BoxCollider					TouchArea;

		public	List<StageMakerTile>	tileList;
		public	List<StageMakerTile>	warpList;
		public	List<StageMakerTile>	tutorialList;

		/**
		 * 레벨 정보
		 */
		public StageData data;
		public TutorialData tutorialData;

		/// <summary>
		/// Links each tutorial drag entry to the tile that shows it, so UpdateTutorialTile creates
		/// only one tile per entry.
		/// </summary>
		protected Dictionary<ActionData, StageMakerTile> map;

		public
		void Awake( )
		{
			InitTileList( );
			InitOutline();
		}

		public

		void
		InitTileList( )
		{
			tileList	= new List<StageMakerTile>();
			warpList	= new List<StageMakerTile>();
			tutorialList= new List<StageMakerTile>();

			map		= new Dictionary<ActionData, StageMakerTile>();

			data		= new StageData( );
		}

		public

		void
		InitOutline()
		{
			var sprites	=	new List<tk2dBatchedSprite>();

			for (int column=0; column < BlockConfig.Column; ++column )
			{
				// One extra row is drawn beyond BlockConfig.Row, more transparent than the others
				// (alpha 0.3 against 0.5).
				for (int row=0; row < BlockConfig.Row + 1; ++row )
				{
					var sprite			=	new tk2dBatchedSprite();
					var position		=	BlockUtil.Unit2Pos( column, row );

					var hasDarkness		=	row == BlockConfig.Row;
					var darknessLevel	=	hasDarkness ?	0.3f : 0.5f;


					sprite.name			=	"back";
					sprite.spriteCollection		=	spriteCollection;
					sprite.spriteId		=	spriteCollection.GetSpriteIdByName( "block_back" );
					sprite.color		=	new Color( 1f,1f,1f, darknessLevel );
					sprite.renderLayer	=	0;
					sprite.position		=	position;

					sprite.relativeMatrix.SetTRS( position, Quaternion.identity, Vector3.one );

					sprites.Add( sprite );
				}
			}

			var renderer = batcher.renderer;

			renderer.sortingLayerName	= "Background";
			renderer.sortingOrder		= 1;

			// All cells are built into one static batch without colliders.
			batcher.batchedSprites = sprites.ToArray();
			batcher.SetFlag( tk2dStaticSpriteBatcher.Flags.GenerateCollider, false );
			batcher.Build();
		}

		/* Sprite 생성
		 * 
		 */
		protected

		StageMakerTile
		PushAction(
			List<StageMakerTile>	list
		,	Actions					action
		,	int						col
		,	int						row
		,	int						order
		)
		{
			// When creation yields null, nothing is added to the list and null is returned.
			StageMakerTile tile	=	OOO.Create< StageMakerTile >( "Prefabs/StageMakerTile" );

			if( tile != null )
			{
				tile.name			= string.Format("{0} ({1},{2})", action.ToString(), col, row);
				tile.col			= col;
				tile.row			= row;
				tile.action			= action;

				tile.transform.parent = transform;
				tile.transform.localScale		= Vector3.one;
				tile.transform.localPosition	= BlockUtil.Unit2Pos( col, row );

				tile.Image.SetSprite( "block_" + action );
				tile.Image.SortingOrder	= order;

				list.Add( tile );

				// Tweens the sprite's scale from zero to its current value over 0.4 seconds.
				HOTween.From( tile.Image, 0.4f, "scale", Vector3.zero );
			}

			return tile;
		}

		protected

		void
		PopAction(
			List<StageMakerTile>	list,
			StageMakerTile			tile
		)
		{
			if( tile == null ) return;

			// Only a tile still in the given list gets the falling effect and is destroyed, so
			// popping the same tile a second time does nothing.
			if ( list.Remove( tile ) )
			{
				Fx.AddFallingTile( "block_" + tile.action, tile.transform.position );

				Destroy( tile.gameObject );
			}
		}


		public

		StageMakerTile
		PushTile(
			Actions action,
			int		col,
			int		row
		)
		{
			// A tile's stacking order equals the number of tiles already at its cell: the first
			// gets 0 and a third gets 2, so newer tiles draw above older ones.
			int overrideCount =	tileList.Count(x=>	x.col == col && x.row == row	);

			StageMakerTile tile	= PushAction( tileList, action, col, row, overrideCount );

			return tile;
		}


		public

		void
		PopTile(
			int col,
			int row
		)
		{
			PopAction( tileList, GetTile( col, row ) );
		}


		public

		StageMakerTile
		GetTile(
			int col,
			int row
		)
		{
			// FindLast picks the newest tile at the cell, so PopTile removes a stack from the top.
			var tile = tileList.FindLast(x=> x.col == col && x.row == row);

			return tile;
		}


		public

		List<StageMakerTile>
		GetTiles( Actions action )
		{
			return tileList.Where( t=>t.action == action ).ToList();
		}


		public

		StageMakerTile
		PushWarp(
			int col,
			int row
		)
		{
			// Warps are kept in pairs at indices 2k and 2k+1. The rotation 180 * (Count - 1) turns
			// the second of each pair by 180 degrees: Count 2 gives 180, and Count 3 gives 360,
			// the same as 0.
			var warp = PushAction( warpList, Actions.warp, col, row, 99 );

			if( warp != null )
			{
				warp.Image.transform.localRotation =
				Quaternion.Euler( new Vector3(0, 0, 180 * (warpList.Count - 1)) );
			}

			return warp;
		}

		public

		void
		PopWarp(
			int col,
			int row
		)
		{
			var warp = GetWarp( col, row );

			if( warp )
			{
				// The partner is found from the index pair: index 3 gives indices 2 and 3, and
				// index 4 gives 4 and 5. A missing partner at the end of the list comes out as
				// null.
				var index = warpList.IndexOf( warp );

				var idx1 = index % 2 == 0 ? index		: index - 1;
				var idx2 = index % 2 == 0 ? index + 1	: index;

				var warp1 = (warpList.Count > idx1) ?	warpList[idx1] :	null;
				var warp2 = (warpList.Count > idx2) ?	warpList[idx2] :	null;

				if( warp1 )
				{
					PopAction( warpList, warp1 );
				}

				if ( warp1 )
				{
					PopAction( warpList, warp2 );
				}
			}
		}

		public

		StageMakerTile
		GetWarp(
			int col,
			int row
		)
		{
			var warp = warpList.FindLast(x=> x.col == col && x.row == row);

			return warp;
		}


		public

		StageMakerTile PushTutorial(
			int col,
			int row
		)
		{
			var action	=	new ActionData();

			action.col		= col;
			action.row		= row;
			action.action	= Actions.tutorial;

			// Only the drag entry is added here, and tutorialData must already be set;
			// UpdateTutorialTile creates the tile.
			GetTutorialData().dragList.Add( action );

			UpdateTutorialTile();

			return null;
		}


		public

		void PopTutorial(
			int col,
			int row
		)
		{
			var action = GetTutorial( col, row );

			// GetTutorial returns the newest entry at the cell, or null if there is none.
			GetTutorialData().dragList.Remove( action );

			UpdateTutorialTile();
		}


		public

		ActionData
		GetTutorial(
			int col, int row
		)
	    {
			var action = GetTutorialData().dragList.FindLast(x=> x.col == col && x.row == row);

			return action;
		}


		protected

		TutorialData
		GetTutorialData( )
		{
			return this.tutorialData;
		}

		public

		void
		Reset()
		{
			map.Clear();
		}

		public

		void
		UpdateTutorialTile()
		{
			// Marks every tile that still has a drag entry, and afterwards pops the tutorial tiles
			// left unmarked, so the tile list follows dragList. When tutorialData is null, no tile
			// is marked and every tutorial tile is removed.
			var check	=	new Dictionary<StageMakerTile, bool>();

			var tutorial = GetTutorialData() ;

			if ( tutorial != null )
			tutorial.dragList.ForEach(
				action =>
				{
					StageMakerTile tile = null;

					if( ! map.TryGetValue( action, out tile ) )
					{
						tile		= PushAction( tutorialList, Actions.tutorial, action.col, action.row, 99 );
						map[action]	= tile;

						check[tile]	= true;
					} else
					{
						check[tile]	= true;
					}
				}
			);

			var removeTileList = tutorialList.Where(
				tile =>
				{
					return check.ContainsKey( tile ) ?  !check[tile] : true;
				}
			).ToList();

			removeTileList.ForEach(
				tile =>
				{
					PopAction( tutorialList, tile );
				}
			);
		}

		public

		void
		ClearView()
		{
			var clear = new Action< List< StageMakerTile >,  Action< int, int > >
			(
				(list, popAction) =>
				{
					// Each pop call must take at least one tile out of the list, otherwise this
					// loop never ends.
					while( list != null && list.Count > 0 )
					{
						var tile = list[0];

						popAction( tile.col, tile.row );
					}
				}
			);

			clear( this.tileList,		PopTile );
			clear( this.warpList,		PopWarp );
			clear( this.tutorialList,	PopTutorial );
		}

		public

		void
		ClearModel()
		{
			this.data	= new StageData();
		}

		public

		void
		UpdateMapSize()
		{
			if ( data.NineByNine )
			{
				// The BlockConfig dimensions are static, so every reader of the board size sees
				// the change, including the grid that StageMakerBalanceLogic allocates.
				BlockConfig.Column = 9;
				BlockConfig.Row = 9;
			}
			else
			{
				BlockConfig.Column = BlockConfig.DefaultColumn;
				BlockConfig.Row = BlockConfig.DefaultRow;
			}

			ClearView();
			InitOutline();

			OOO.ColliderSize( TouchArea, BlockConfig.BoardWidth + 85, BlockConfig.BoardHeight + 282 );
			// Scales the board so it fills the space of a 7-column layout; with 9 columns the
			// factor is 7/9, about 0.78.
			OOO.Scale( this, 7f / BlockConfig.Column, 7f / BlockConfig.Row , 7f / BlockConfig.Column);
		}
	}

}
