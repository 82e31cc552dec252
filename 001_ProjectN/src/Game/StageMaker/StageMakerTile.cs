/*
 * Holds one placed tile of the stage maker (its sprite, action and grid cell), plus a helper that
 * gives each action a sprite sorting order.
 */
using UnityEngine;
using Holoville.HOTween;

namespace ProjectN.Game.StageMaker
{
	public class StageMakerTile
		:
		MonoBehaviour
	{
		public tk2dSprite			Image;
		public Actions				action;

		public int					col;
		public int					row;

		public int tmp;

		public
		void Init( string spriteName )
		{
			OOO.Set( Image, spriteName );
		}
	}

	public static class StageMakerUtil
	{
		/// <summary>
		/// Layers are: back 0, jelly 10, blocks and most obstacles 20, ribbon and warp 30, notpass
		/// 99. An action with no case, such as tutorial, falls back to 0.
		/// </summary>
		public static int GetOrder(Actions action)
		{
			int order = 0;

			switch ( action )
			{
				case Actions.back:
				{
					order = 0;
					break;
				}

				case Actions.notpass:
				{
					order = 99;
					break;
				}

				case Actions.jelly1:
				case Actions.jelly2:
				{
					order = 10;
					break;
				}

				case Actions.a:
				case Actions.b:
				case Actions.c:
				case Actions.d:
				case Actions.e:
				case Actions.a_auto:
				case Actions.notplace:
				case Actions.rock1:
				case Actions.rock2:
				case Actions.a1:
				case Actions.b1:
				case Actions.collection1:
				case Actions.collection2:
				case Actions.cream:
				case Actions.choco:
				case Actions.bomb:
				case Actions.mousea:
				case Actions.rainbow:
				{
					order = 20;
					break;
				}

				case Actions.ribbon:
				{
					order = 30;
					break;
				}

				case Actions.warp:
				{
					order = 30;
					break;
				}
			}

			return order;
		}
	}
}
