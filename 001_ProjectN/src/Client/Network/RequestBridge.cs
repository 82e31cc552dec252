/*
 * Builds typed request packets and hands them to NetworkBehaviour's request queue. Each call pairs
 * the packet with its endpoint name and the response type its callback expects, so the success
 * handler can deserialize the reply and invoke the callback.
 */
using System;
using System.Collections.Generic;
using ProjectN.Client.Network.Struct;
using ProjectN.Packet;
using ProjectN.Packet.Request;
using ProjectN.Packet.Response;
using ProjectN.State;
using Galnovik;

namespace ProjectN.Client.Network
{
	public static class RequestBridge
	{
		/// <summary>
		/// T must match the callback's second parameter: the callback is stored as a plain Delegate
		/// and invoked via DynamicInvoke, so a mismatch only fails when the response arrives.
		/// </summary>
		static void CreateRequest<T>(string requestName, BaseRequest request, Delegate callbackAction)
		{
			MonoSingleton<NetworkBehaviour>.Instance.PushRequest(new RequestWithCallbackWrapper()
			{
				Request = request,
				Name = requestName,
				RequestCallback = callbackAction,
				ResponseType = typeof(T)
			});
		}

		public static void RequestLogin(int version, SocialInfo socialInfo, Consts.SOCIAL friendSocial, List<string> friends, string savedToken, List<ActionWrapper> savedActions, Dictionary<string, int> gameDataHashs, string migrationGuest, LoginRequest.LoginState loginMode, Action<ErrorCode, LoginResponse> loginCallBack)
		{
			var request = new LoginRequest 
			{ 
				Friends = friends,
				SocialInfo = socialInfo,
				SavedActions = savedActions, 
				SavedToken = savedToken,
				GameDataHashs = gameDataHashs,
				Version = version,
				OSType = OUtil.UnityPlatformToOSType(),
				PushDeviceToken = Galnovik.Util.Gcm.GcmHelper.GetRegistrationId(),
				GuestId = migrationGuest,
				LoginMode = loginMode,
				Language = (Consts.Language)Enum.Parse(typeof(Consts.Language), Galnovik.L10n.language.ToString())
			};
			
			CreateRequest<LoginResponse>("login", request, loginCallBack);
		}

		public static void RequestUnregister(string accessToken, Action<ErrorCode, UnregisterResponse> unregisterCallBack)
		{
			var request = new UnregisterRequest
			{
				AccessToken = accessToken
			};
			
			CreateRequest<UnregisterResponse>("unregister", request, unregisterCallBack);
		}
	}
}
