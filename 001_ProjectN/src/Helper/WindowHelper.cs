/*
 * Maps game values to UI resources and labels: shop SKUs, rewards, blocks, buttons and goals to
 * sprite names, item types to Korean display names with a localized variant, and the session's
 * user state to WindowModel values. It also hands out rotating names and a default picture that is
 * loaded on first use.
 */
using System;
using System.Linq;
using UnityEngine;
using Galnovik;
using static ProjectN.Consts;
using ProjectN.Game;
using ProjectN.Window;

namespace ProjectN.Helper
{
	public static class WindowHelper
	{
		private static string[] NameList = new[]{"Avery", "Jordan", "Quinn", "Morgan", "Casey", "Riley"};

		/// <summary>
		/// Shared counter for GetDeveloperName; it only ever increases.
		/// </summary>
		private static int NameIndex = 0;
		
		public static void UpdateWindowModel() 
		{
			// Copies level, coin, cash, heart and message count into WindowModel; with no user
			// state the model keeps its previous values.
			var userState = SessionManager.Session.UserState;
			if (userState != null)
			{
				WindowModel.Level.SetValue(userState.Episode.CurrentStage);
				WindowModel.Coin.SetValue(userState.Coin);
				WindowModel.Cash.SetValue(userState.Cash);
				WindowModel.Heart.SetValue(userState.Heart);
				
				WindowModel.MessageCount.SetValue(userState.Messages.Count);
			}
		}

		public static string GetShopIcon(string sku) 
		{
			// Unknown SKUs return an empty string.
			string iconName = string.Empty;
			
			switch (sku) {
				case "heart_5": iconName = "shop_icon_heart0"; break;
				case "heart_15": iconName = "shop_icon_heart1"; break;
				case "heart_20": iconName = "shop_icon_heart2"; break;
				case "coin_5000": iconName = "shop_icon_coin0"; break;
				case "coin_25000": iconName = "shop_icon_coin1"; break;
				case "coin_50000": iconName = "shop_icon_coin2"; break;
				case "coin_150000": iconName = "shop_icon_coin3"; break;
				case "cash_10": iconName = "shop_icon_diamond0"; break;
				case "cash_50": iconName = "shop_icon_diamond1"; break;
				case "cash_100": iconName = "shop_icon_diamond2"; break;
				case "cash_500": iconName = "shop_icon_diamond3"; break;
				case "PACKAGE1": iconName = "icon_giftset0"; break;
				case "PACKAGE2": iconName = "icon_giftset1"; break;
				case "PACKAGE3": iconName = "icon_giftset2"; break;
			}
			return iconName;
		}

		public static string GetRewardIcon(ProjectN.Consts.ITEM_TYPE type) 
		{
			switch (type) {
			case ProjectN.Consts.ITEM_TYPE.COIN: return "shop_icon_coin0";
			case ProjectN.Consts.ITEM_TYPE.HEART: return "shop_icon_heart0";
			case ProjectN.Consts.ITEM_TYPE.CASH: return "shop_icon_diamond0";
			case ProjectN.Consts.ITEM_TYPE.BOOST1: return "boost1";
			case ProjectN.Consts.ITEM_TYPE.BOOST2: return "boost2";
			case ProjectN.Consts.ITEM_TYPE.BOOST3: return "boost3";
			case ProjectN.Consts.ITEM_TYPE.PACKAGE1: return "icon_giftset0";
			case ProjectN.Consts.ITEM_TYPE.PACKAGE2: return "icon_giftset1";
			case ProjectN.Consts.ITEM_TYPE.PACKAGE3: return "icon_giftset2";
			}
			// Types without an icon, such as CONTINUE, return an empty string.
			return string.Empty;	
		}

		public static string GetBlockIcon(Block.Types type)
		{
			// Uses the enum member's name; for example, Block.Types.jelly gives "icon_jelly".
			return "icon_" + type;
		}

		public static string GetButtonIcon(ProjectN.Consts.ITEM_TYPE type) {
			switch(type) {
				case ProjectN.Consts.ITEM_TYPE.COIN:
					return "icon_coin_m";
				case ProjectN.Consts.ITEM_TYPE.CASH:
					return "icon_cash_m";
			}
			// Any type other than COIN or CASH gets the close-button sprite.
			return "button_close";
		}
		
		public static string GetGoalIcon(ProjectN.Game.ModeTypes mode)
		{
			switch (mode) {
			case ProjectN.Game.ModeTypes.Jelly: return "goal_jelly";
			case ProjectN.Game.ModeTypes.Mouse: return "goal_mouse";
			case ProjectN.Game.ModeTypes.Score: return "goal_score";
			case ProjectN.Game.ModeTypes.Time: return "goal_time";
			case ProjectN.Game.ModeTypes.Collect: return "goal_collect";
			// Infinity and any other unlisted mode get no goal icon.
			default: return string.Empty;
			}
		}

		public static string GetItemName(ITEM_TYPE itemType)
		{
			// Types not listed below return an empty string.
			string name = string.Empty;
			switch (itemType) {
				case ITEM_TYPE.BOOST1:
					name = "추가이동";
					break;
				case ITEM_TYPE.BOOST2:
					name = "마시멜로";
					break;
				case ITEM_TYPE.BOOST3:
					name = "무지개";
					break;
					
				case ITEM_TYPE.COIN:
					name = "코인";
					break;
				case ITEM_TYPE.HEART:
					name = "하트";
					break;
				case ITEM_TYPE.CASH:
					name = "다이아";
					break;
				case ITEM_TYPE.CONTINUE:
					name = "계속하기";
					break;
					
				case ITEM_TYPE.INBOOST1:
					name = "티스푼";
					break;
				case ITEM_TYPE.INBOOST2:
					name = "밀대";
					break;
				case ITEM_TYPE.INBOOST3:
					name = "요술봉";
					break;
					
				case ITEM_TYPE.PACKAGE1:
					name = "실속 세트";
					break;
				case ITEM_TYPE.PACKAGE2:
					name = "대박 세트";
					break;
				case ITEM_TYPE.PACKAGE3:
					name = "초대박 세트";
					break;
			}
			return name;
		}
		
		
		public static string GetItemNameL10n(ITEM_TYPE itemType)
		{	
			// The Korean display name from GetItemName is itself the key passed to L10n._.
			return Galnovik.L10n._(GetItemName(itemType));
		}
		
		public static string GetDeveloperName() 
		{
			// Cycles through the names in order: the first call gives Avery, and the seventh wraps
			// back to Avery.
			return NameList[NameIndex++ % NameList.Length];
		}
		
		private static Texture2D basicTexture = null;
		
		public static Texture2D GetBasicPicture() 
		{
			if (basicTexture == null) {
				// Loaded from Resources once and then reused; a failed load leaves the field null,
				// so the next call tries again.
				basicTexture = Resources.Load("Image/icon_picture") as Texture2D;
			}
			return basicTexture;
		}
	}
}
