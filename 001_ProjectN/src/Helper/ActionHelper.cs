/*
 * Runs game actions through a local check, a local run and a network push, and turns failing error
 * codes into popups. RunAction is the main entry: it stamps the action with a session context and
 * calls Try, stopping early on failure. Otherwise it runs the action either at once or, with
 * waitAction, behind a loading window whose network callback finishes the work. Both paths refresh
 * window models and pass the result through ProcessCallback, which calls either the caller's
 * override or actionErrorHandler. The three static tables decide which popup each error code gets.
 */
using System;
using System.Collections.Generic;
using ProjectN.Builder;
using ProjectN.Client.Network;
using ProjectN.GameAction;
using ProjectN.Window;

namespace ProjectN.Helper
{
	public class ActionHelper
	{
		#region Action Execute Methods
		/// <summary>
		/// Codes shown in a plain one-button popup. This table is checked first by
		/// actionErrorHandler, so a code listed here wins over the other two tables.
		/// </summary>
		static Dictionary<BaseAction.ERROR_CODE, string> errorMsgMap = new Dictionary<BaseAction.ERROR_CODE, string>
		{
			{BaseAction.ERROR_CODE.TIMEOUT,	"네트워크 연결이 불안정해요.\n잠시 후 다시 시도해 주세요."},
			{BaseAction.ERROR_CODE.NETWORK_ERROR,		"네트워크 연결이 불안정해요.\n잠시 후 다시 시도해 주세요."},
			{BaseAction.ERROR_CODE.WRONG_NOT_ENOUGH_HEART,			"하트가 부족해요."},
			{BaseAction.ERROR_CODE.ACCEPT_MESSAGE_NOT_FOUND,	"이미 받은 메시지에요."},
			{BaseAction.ERROR_CODE.ACCEPT_MESSAGE_OVER_HEART,			"하트가 꽉 차서 더이상 받을 수가 없어요!"},
			{BaseAction.ERROR_CODE.USEITEM_NOT_ENOUGH_GOODS,		"재화가 부족해요."},
			{BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_PROUD, 		"오늘 보낼 수 있는 자랑하기 횟수를 초과했어요."},
			{BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_INVITE, 		"오늘 보낼 수 있는 초대 횟수를 초과했어요."},
			{BaseAction.ERROR_CODE.FRIEND_INVITE_MESSAGE_BLOCKED, 		"해당 친구는 초대 메세지 거절 상태에요."},
			{BaseAction.ERROR_CODE.FRIEND_USING_UNSUPPORTED_DEVICE,		"해당 친구는 지원되지 않는 기기를 이용중이에요."},
			{BaseAction.ERROR_CODE.COUPON_ALREADY_USED, 			"쿠폰_이미사용"},
			{BaseAction.ERROR_CODE.COUPON_EXPIRE_DATE, 			"쿠폰_기간만료"},
			{BaseAction.ERROR_CODE.COUPON_INVALID, 		"쿠폰_무효"},
		};

		/// <summary>
		/// Friend-message cooldown codes; every one of them shows the same fixed popup text.
		/// </summary>
		static HashSet<BaseAction.ERROR_CODE> errorMsgCooltimeSet = new HashSet<BaseAction.ERROR_CODE>
		{
			BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_INVITE_USER,
			BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_USER,
			BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_REQ,
			BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_GIFT_REQ,
			BaseAction.ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_UNLOCK_REQ
		};

		/// <summary>
		/// Codes that get a Yes/No popup whose Yes opens the shop for that same code.
		/// </summary>
		static Dictionary<BaseAction.ERROR_CODE, string> errorMsgWithOpenShopMap = new Dictionary<BaseAction.ERROR_CODE, string>
		{
			{BaseAction.ERROR_CODE.USEITEM_NOT_ENOUGH_GOODS,		"재화가 부족해요! 충전하러 가실래요?"},
			{BaseAction.ERROR_CODE.NOT_ENOUGH_HEART,		"하트가 부족합니다.\n하트를 충전해주세요"},
			{BaseAction.ERROR_CODE.NOT_ENOUGH_COIN,			"코인이 부족합니다.\n코인을 충전해주세요"},
			{BaseAction.ERROR_CODE.NOT_ENOUGH_BOOST,		"부스트가 부족해요."},
			{BaseAction.ERROR_CODE.NOT_ENOUGH_CASH,			"다이아가 부족합니다.\n다이아를 충전해주세요"},
		};

		/// <summary>
		/// Runs the action locally at once and then queues it on NetworkBehaviour with the
		/// callback; the code returned is the local Run result.
		/// </summary>
		public static BaseAction.ERROR_CODE ExecuteGameAction(BaseAction action, System.Action<BaseAction.ERROR_CODE, BaseAction> actionCallback = null)
		{
			BaseAction.ERROR_CODE errCode = action.Run();
			NetworkBehaviour.Instance.PushAction(action, actionCallback);

			return errCode;
		}

		public static void actionErrorHandler(BaseAction.ERROR_CODE errCode)
		{
			// SUCCESS and WAIT_FOR_RESPONSE both count as no failure and show nothing.
			if (errCode == BaseAction.ERROR_CODE.SUCCESS || errCode == BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE)
			{
				return;
			}

			string errorString;
			// Lookup order: plain map, then cooldown set, then shop map, and finally the raw enum
			// name for any code in none of them.
			if (errorMsgMap.TryGetValue(errCode, out errorString))
			{
				WindowManager.Instance.OpenYesPopup(errorString);
			}
			else if (errorMsgCooltimeSet.Contains(errCode))
			{
				WindowManager.Instance.OpenYesPopup("이미 보낸 친구입니다.");
			}
			else if (errorMsgWithOpenShopMap.TryGetValue(errCode, out errorString))
			{
				// The shop opens only on a yes answer; errCode is passed on so OpenShop receives
				// the failing code.
				WindowManager.Instance.OpenYesNoPopup(errorString, delegate(bool yesno) {
					if (yesno)
					{
						WindowManager.Instance.OpenShop(errCode);
					}});
			}
			else
			{
				WindowManager.Instance.OpenYesPopup(errCode.ToString());
			}
		}

		/// <summary>
		/// resultCallback
		///		- nullable
		///		- ResultCode가 Success이면 true, 아니면 false
		///		
		/// overrideErrorHandleCallback
		///		- nullable
		///		- BaseAction.ERROR_CODE.SUCCESS, BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE가 아니면 actionErrorHandler 대신 overrideErrorHandleCallback이 실행됨.
		/// </summary>
		private static void ProcessCallback(BaseAction.ERROR_CODE result, System.Action<bool> resultCallback, System.Action<BaseAction.ERROR_CODE> overrideErrorHandleCallback)
		{
			if (result != BaseAction.ERROR_CODE.SUCCESS && result != BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE)
			{
				if (overrideErrorHandleCallback != null)
				{
					overrideErrorHandleCallback(result);
				}
				else
				{
					actionErrorHandler(result);
				}
			}

			if (resultCallback != null)
			{
				// Passes true only for SUCCESS, so WAIT_FOR_RESPONSE yields false even though no error
				// handler ran.
				resultCallback(result == BaseAction.ERROR_CODE.SUCCESS);
			}
		}

		/// <summary>
		/// overridErrorHandleCallback 은 Status code에 의한 정의된 actionErrorHandler를 재정의해야만 할 때 사용함.
		/// </summary>
		public static BaseAction.ERROR_CODE RunAction(BaseAction action, bool waitAction = false, System.Action<bool> resultCallback = null, System.Action<BaseAction.ERROR_CODE> overrideErrorHandleCallback = null)
		{
			InitSessionContext(action);


			// Try runs before anything is shown or sent. A failing code returns here with no Run,
			// network push or window refresh, but the callbacks still fire and resultCallback
			// receives false.
			BaseAction.ERROR_CODE errCode = action.Try();
			if (errCode != BaseAction.ERROR_CODE.SUCCESS && errCode != BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE)
			{

				ProcessCallback(errCode, resultCallback, overrideErrorHandleCallback);

				return errCode;
			}

			// With waitAction, the loading window stays open until NetworkBehaviour invokes the
			// callback. Closing it, refreshing the window models and reporting the result all
			// happen there, in that order.
			if (waitAction)
			{
				WindowManager.Instance.OpenLoading();

				ExecuteGameAction(action, (actionResult, callback_action) =>
				{
					WindowManager.Instance.CloseLoading();

					WindowHelper.UpdateWindowModel();

					ProcessCallback(actionResult, resultCallback, overrideErrorHandleCallback);
				});

				// DO NOT USE Action.ERROR_CODE result Value, BECAUSE IT IS ASYNC ACTION
				return BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE;
			}
			else
			{
				// Without waitAction the action is still pushed to the network, but with no
				// callback, so only the local Run result reaches the caller.
				BaseAction.ERROR_CODE result = ExecuteGameAction(action);
				WindowHelper.UpdateWindowModel();
				ProcessCallback(result, resultCallback, overrideErrorHandleCallback);
				return result;
			}
		}



		/// <summary>
		/// Only checks the action: no Run, no network push and no popup.
		/// </summary>
		public static BaseAction.ERROR_CODE TryAction(BaseAction action)
		{
			InitSessionContext(action);

			return action.Try();
		}

		public static BaseAction.ERROR_CODE TryActionWithErrorHandler(BaseAction action)
		{
			InitSessionContext(action);

			BaseAction.ERROR_CODE result = action.Try();

			if (result != BaseAction.ERROR_CODE.SUCCESS && result != BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE)
			{
				actionErrorHandler(result);
			}

			return result;
		}

		/// <summary>
		/// A null action is ignored. The context comes from SessionManager.Session, and its
		/// ActionTime is then overwritten with the current timestamp.
		/// </summary>
		public static void InitSessionContext(BaseAction action)
		{
			if (action != null)
			{
				action.SessionContext = SessionManager.Session.ShallowCopy();
				
				// Update Action Time, 로비 진입 후 흐른시간이 게임 파라미터에 들어가지 않도록 조정
				action.SessionContext.ActionTime = Timestamp.ToTimestamp(true);
			}
		}
		#endregion
	}
}
