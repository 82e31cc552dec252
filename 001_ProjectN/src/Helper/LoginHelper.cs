/*
 * Runs one login at a time as a chain of static steps, reporting progress through one shared State
 * value and a single listener. Start picks the path: a guest goes straight to GameLogin, while a
 * social login first ensures a platform session (SocialLogin), then fetches the player's profile
 * (SocialUserInfo) and friends (SocialFriendInfo) before GameLogin. GameLogin sends the server
 * request with cached game-data hashes. Its callback ends either in GameLoginEndProcess, which
 * writes the response into session, clock, network and game-data state, or in a cancel or error
 * state. StartInBackground wraps Start with a loading window and a bool result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Galnovik;
using Social;
using Social.Data;
using ProjectN;
using static ProjectN.Consts;
using ProjectN.Session;
using ProjectN.GameData;
using ProjectN.Window;
using ProjectN.Builder;
using ProjectN.Client.Network.Struct;
using ProjectN.Packet;
using ProjectN.Packet.Request;
using ProjectN.Packet.Response;
using ProjectN.Client.Network;
using Galnovik.Util.Gcm;

namespace ProjectN.Helper
{
	public class LoginHelper
	{
		/// <summary>
		/// BEGIN and the GET_* values are in-progress steps; END, TIME_OUT, SERVER_ERROR and the
		/// CANCEL values are where a run stops.
		/// </summary>
		public enum State
		{
			IDLE                            = 0,     // 노말 스테이트
			BEGIN                           = 1,     // 시작
			CANCEL                          = 2,     // 로그인 취소
			CANCEL_VERSION_UPDATE_REQUIRED  = 3,     // 업데이트 필요
			CANCEL_CONFLICT_ID              = 4,     // 아이디충돌(다른ID선택)
			TIME_OUT                        = 5,     // 네트워크가 타임 아웃
			SERVER_ERROR                    = 6,     // 서버에러
			END                             = 7,     // 정상적인 로그인
			GET_SOCIALINFO                  = 8,     // 컨넥션정보를 받아옴
			GET_USERINFO                    = 9,     // 내 유저정보를 받음
			GET_FRIENDINFO                  = 10,    // 친구목록을 받음
			GET_SERVERINFO                  = 11,    // 서버정보를 받음
		};

		/// <summary>
		/// Single listener, replaced on every accepted Start call, so only the most recent caller
		/// hears later state changes.
		/// </summary>
		protected static Action<State> notifyStateChanged;
		protected static State state = State.IDLE;
		protected static SOCIAL loginSocialType;

		/// <summary>
		/// The listener is told only when the state really differs, so setting the same state twice
		/// notifies once.
		/// </summary>
		protected static void StateChanged(State newState)
		{
			if (LoginHelper.state != newState)
			{
				LoginHelper.state = newState;

				if (notifyStateChanged != null)
					notifyStateChanged(newState);
			}
		}

		public static void Start(SOCIAL socialType, Action<State> onStateChanged)
		{
			// Start is accepted only from idle or a finished state. While a step is in progress,
			// or CANCEL_CONFLICT_ID waits on the overwrite choice, the call does nothing and the
			// passed listener is not stored.
			if (LoginHelper.state == State.IDLE ||
				LoginHelper.state == State.CANCEL ||
				LoginHelper.state == State.CANCEL_VERSION_UPDATE_REQUIRED || 
				LoginHelper.state == State.TIME_OUT || 
				LoginHelper.state == State.SERVER_ERROR || 
				LoginHelper.state == State.END
			){
				notifyStateChanged = onStateChanged;
				loginSocialType = socialType;
				// BEGIN is set before branching, so the listener sees it ahead of the first step
				// state.
				StateChanged(State.BEGIN);

				if (socialType == SOCIAL.GUEST) {
					GameLogin();
				} else {
					SocialLogin();
				}
			}
		}
		
		public static bool IsValidSocialSession() 
		{
			var bridge = SocialHandler.Instance.SocialBridge;
			return bridge != null && bridge.IsValidSession();
		}
		
		#region SOCIAL_PROCESS

		protected static void SocialLogin() 
		{
			// 소셜 로그인
			StateChanged(State.GET_SOCIALINFO);

			var bridge = SocialHandler.Instance.SocialBridge;
			// An existing platform session skips the login prompt and goes straight to the profile
			// request.
			if (bridge.IsValidSession())
			{
				SocialUserInfo();
			}
			else
			{
				// The callback is assigned before Login() is called; a failed or declined login
				// ends the run in CANCEL.
				bridge.LoginCallback = (result) => {
					if (result)
					{
						SocialUserInfo();
					}
					else
					{
						StateChanged(State.CANCEL);
					}
				};

				// 로그인
				bridge.Login();
			}
		}

		protected static void SocialUserInfo() 
		{
			// 유저 정보
			StateChanged(State.GET_USERINFO);

			var bridge = SocialHandler.Instance.SocialBridge;
			bridge.GetMyInfoCallback = (result, userInfo) => {
				if (result)
				{
					// The profile is stored in the session before GameLogin runs, because
					// GameLogin reads SocialUserData.Uid and Token from it.
					SessionManager.Instance.RenewUserState(userInfo);

					// 소셜 친구 요청
					SocialFriendInfo();
				}
				else 
				{
					StateChanged(State.CANCEL);
				}
			};

			// Get User Info
			bridge.GetMyInfo();
		}

		protected static void SocialFriendInfo() 
		{
			// 소셜 친구 정보
			StateChanged(State.GET_FRIENDINFO);

			var bridge = SocialHandler.Instance.SocialBridge;
			bridge.GetFriendsCallback = (result, appFriendInfo, nonAppFriendInfo) => {
				if (result) 
				{
					SessionManager.Instance.RenewSocialFriendState(appFriendInfo);
					SessionManager.Instance.RenewNonFriendState(nonAppFriendInfo);
					// A failed friend request does not stop the login: GameLogin still runs with
					// whatever friend states the session already holds.
					GameLogin();
				}
				else 
				{
					GameLogin();
				}
			};
		
			bridge.GetFriends();
		}
		#endregion

		/// <summary>
		/// loginMode is NORMAL on the first request; after a CONFLICT_ID answer this is called
		/// again with OVERWRITE or UNDO, following the player's choice.
		/// </summary>
		protected static void GameLogin(LoginRequest.LoginState loginMode = LoginRequest.LoginState.NORMAL)
		{	
			StateChanged(State.GET_SERVERINFO);
			
			// Clears SocialHelper's cached lists, uid and name so they are rebuilt from the
			// session data this login replaces.
			SocialHelper.ResetFriendListCache();

			var sessionContext = SessionManager.Session;

			string socialId = sessionContext.SocialUserData.Uid;
			List<string> friendIds = new List<string>();
			// Guests send an empty friend id list; social logins send the ids of the friend states
			// stored by SocialFriendInfo.
			if (loginSocialType != SOCIAL.GUEST) {
				friendIds.AddRange(sessionContext.FriendStates.Keys);
			}
			
			// 게스트 모드 플래그
			SocialHandler.Instance.IsGuestMode = loginSocialType == SOCIAL.GUEST;
			
			var actions = SessionManager.Instance.RestoreActions();
			var token = SessionManager.Instance.RestoreToken();

			SocialInfoWithToken socialInfo;
			string guestId = string.Empty;
			if (loginSocialType != SOCIAL.GUEST)
			{
				var userData = ProjectN.SessionManager.Session.SocialUserData;
				socialInfo = new SocialInfoWithToken{
					Social = loginSocialType,
					Uid = userData.Uid,
					Token = userData.Token,
				};
			}
			else
			{
				// Both guestId and the Uid come from the stored guest id, which
				// GameLoginEndProcess writes after a successful guest login.
				guestId = SessionManager.Instance.GetGuestID();
				socialInfo = new SocialInfoWithToken{
					Social = SOCIAL.GUEST,
					Uid = SessionManager.Instance.GetGuestID(),
					Token = string.Empty,
				};
			}

			// Sends each cached game-data entry's hash keyed by its name; the response's GameDatas
			// replace this cache in GameLoginEndProcess.
			Dictionary<string, int> gameDataCacheList = new Dictionary<string, int>();
			var cacheList = GameDataBroker.GetCache();
			foreach (var pair in cacheList) 
			{
				gameDataCacheList.Add(pair.Key, pair.Value.Hash);
			}

			var gcmRegistrationId = GcmHelper.GetRegistrationId();
			var versionCode = BuildPrefs.Instance.BundleVersionCode;
			RequestBridge.RequestLogin(versionCode, socialInfo, loginSocialType, friendIds, token, actions,
										gameDataCacheList, guestId, loginMode, 
				(errorCode, result) => {
				switch(errorCode)
				{
				case ErrorCode.Success:
					// A successful transport can still carry a version or id-conflict result, and
					// both are checked before the login is treated as done.
					if (result.LoginResult == LoginResponse.LoginResultCode.VERSION_ERROR) 
					{
						StateChanged(State.CANCEL_VERSION_UPDATE_REQUIRED);
						WindowManager.Instance.OpenYesPopup("새로운 버전으로 업데이트가 필요합니다.", (callback) => {
							OUtil.OpenMarketLink();
						});
					}
					else if (result.LoginResult == LoginResponse.LoginResultCode.CONFLICT_ID)
					{
						StateChanged(State.CANCEL_CONFLICT_ID);
					// The overwrite popup calls GameLogin directly rather than Start, which would
					// ignore the call while the state is CANCEL_CONFLICT_ID.
					WindowManager.Instance.OpenOverwrite(result.ConflictIdLevel, (overwrite) => {
								if (overwrite) {
					GameLogin(LoginRequest.LoginState.OVERWRITE);
								} else {
					GameLogin(LoginRequest.LoginState.UNDO);
								}
							});
					}
					else 
					{
						GameLoginEndProcess(result);
					}
					break;
				case ErrorCode.Timeout:
					StateChanged(State.TIME_OUT);
					break;
				case ErrorCode.ServerError:
					StateChanged(State.SERVER_ERROR);
					break;
				default:
					StateChanged(State.CANCEL);
					break;
				}
			});

			// Runs right after the request is sent, not when the answer arrives.
			Tracker.SocialType(loginSocialType.ToString());
		}

		/// <summary>
		/// Logs out of the platform bridge when one exists; the login state is left as it is.
		/// </summary>
		public static void Logout(SOCIAL socialType)
		{
			var bridge = SocialHandler.Instance.SocialBridge;
			if (bridge != null)
				bridge.Logout();
		}

		public static void StartInBackground(SOCIAL socialType, Action<bool> callback)
		{
			// The loading window opens before Start and is closed only once a final state reaches
			// the listener.
			WindowManager.Instance.OpenLoading();
			Start(socialType, (state) => 
			{
				switch (state) 
				{
					case State.CANCEL:
						if (callback != null) {
							callback(false);
						}
						WindowManager.Instance.OpenYesPopup("로그인이 취소 되었어요.");
						break;
					case State.CANCEL_VERSION_UPDATE_REQUIRED:
						if (callback != null) {
							callback(false);
						}
						break;
						
					case State.TIME_OUT:
						if (callback != null) {
							callback(false);
						}
						WindowManager.Instance.OpenYesPopup("서버 연결이 원활하지 않아요.\n3G/4G/WIFI 연결을 확인해주세요.");
						break;
					case State.SERVER_ERROR:
						if (callback != null) {
							callback(false);
						}
						WindowManager.Instance.OpenYesPopup("서버 연결이 원활하지 않아요.\n잠시 후 다시 시도해 보세요 (server error)");
						break;
					case State.END:
						if (callback != null) {
							callback(true);
						}
						// Refreshing the WorldmapWindow, if it is open, shows the newly loaded session
						// data.
						var worldmapWindow = WindowManager.Instance.Get<WorldmapWindow>();
						if (worldmapWindow != null) 
							worldmapWindow.Refresh();
						break;
					// In-progress states, including CANCEL_CONFLICT_ID, return early, so the
					// loading window stays open until a later final state arrives.
					default:
						return;
				}
				WindowManager.Instance.CloseLoading();
			});
		}

		/// <summary>
		/// Same branching as the GameLogin callback: version error, id conflict with an overwrite
		/// or undo retry, success, timeout, server error, or cancel.
		/// </summary>
		private static void RequestHandler(ErrorCode errorCode, LoginResponse result) 
		{
			switch(errorCode)
			{
			case ErrorCode.Success:
				if (result.LoginResult == LoginResponse.LoginResultCode.VERSION_ERROR) 
				{
					StateChanged(State.CANCEL_VERSION_UPDATE_REQUIRED);
					WindowManager.Instance.OpenYesPopup("새로운 버전으로 업데이트가 필요합니다.", (callback) => {
						OUtil.OpenMarketLink();
					});
				}
				// 고유ID가 선택 필요할떄
				else if (result.LoginResult == LoginResponse.LoginResultCode.CONFLICT_ID)
				{
					StateChanged(State.CANCEL_CONFLICT_ID);
					WindowManager.Instance.OpenOverwrite(result.ConflictIdLevel, (overwrite) => {
						if (overwrite) {
							GameLogin(LoginRequest.LoginState.OVERWRITE);
						} else {
							GameLogin(LoginRequest.LoginState.UNDO);
						}
					});
				}
				else 
				{
					GameLoginEndProcess(result);
				}
				break;
			case ErrorCode.Timeout:
				StateChanged(State.TIME_OUT);
				break;
			case ErrorCode.ServerError:
				StateChanged(State.SERVER_ERROR);
				break;
			default:
				StateChanged(State.CANCEL);
				break;
			}
		}
		
		private static void GameLoginEndProcess(LoginResponse result) 
		{
			// Offset between server and device clocks; for example, server time 1000 with a local
			// timestamp of 990 gives a TimeDiff of 10.
			Timestamp.TimeDiff = result.ServerTime - Timestamp.ToTimestamp();

			SessionManager.Session.UserState = result.UserState;		// 유저정보
			SessionManager.Instance.RenewServerFriendState(result.FriendStates);

			WindowModel.NoticeUrls = result.NoticeURLs;					// 공지사항 또는 팝공지

			// 게스트 ID저장
			if (result.UserState.SocialInfo.Social == SOCIAL.GUEST) {
				// The guest id is kept only after a guest login; a social login stores an empty id
				// instead.
				SessionManager.Instance.SaveGuestID(result.UserState.SocialInfo.Uid);
			} else {
				SessionManager.Instance.SaveGuestID(string.Empty);
			}
			
			NetworkBehaviour.Instance.SetLoginInfo(result.AccessToken);

			// The old game-data cache is dropped, the response's data is loaded, and the result is
			// saved.
			GameDataBroker.Reset();
			GameDataBroker.Load(result.GameDatas);
			GameDataBroker.Save();

			WindowHelper.UpdateWindowModel();

			// 우편함 아이콘 표시
			WindowModel.IsEvent = result.PhTestEvent;

			// 완료
			StateChanged(State.END);

			// Runs after END has been reported, so the listeners react before the tracker is set
			// up.
			Tracker.Init(SessionManager.Session, loginSocialType.ToString());
		}
	}
}
