/*
 * Sends queued game actions and one-off requests to the server over HTTP, driven by Unity's
 * per-frame Update. Each request runs as a chain of asynchronous Begin/End calls whose callbacks
 * only put their outcome into HttpResultQueue under its lock. Update drains that queue on the main
 * thread, so all handlers run there. Locked marks the single request in flight: MakeNewRequest
 * sends nothing while it is set, each handler clears it, and a 30-second timeout forces an error
 * result. Actions are sent in batches to the sync endpoint, matched to the server's results by
 * ActionId, and saved through SessionManager after each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

using UnityEngine;

using ProjectN.Client.Network.Struct;
using ProjectN.GameAction;
using ProjectN.Packet.Request;
using ProjectN.Window;

namespace ProjectN.Client.Network
{
	/// <summary>
	/// The three queues are static, so they outlive OnEnable, while the instance fields below are
	/// reset each time the component is enabled.
	/// </summary>
	public class NetworkBehaviour : MonoSingleton<NetworkBehaviour>
	{
		/// <summary>
		/// Actions already handed to the sender; each sync posts its whole content, and
		/// ActionSuccessHandler replaces it with the actions the server has not yet answered.
		/// </summary>
		protected static List<ActionWithCallbackWrapper> ActionQueue = new List<ActionWithCallbackWrapper>();
		/// <summary>
		/// Served strictly from the head: the handlers remove index 0, which relies on the head
		/// being the request that was just sent.
		/// </summary>
		protected static List<RequestWithCallbackWrapper> RequestQueue = new List<RequestWithCallbackWrapper>();
		/// <summary>
		/// PushAction adds here; entries move to ActionQueue only when MakeNewRequest runs
		/// unlocked, so a sync in flight never gains actions pushed after it started.
		/// </summary>
		protected static List<ActionWithCallbackWrapper> ReservedActionQueue = new List<ActionWithCallbackWrapper>();

		public string AccessToken { get; protected set; }

		/// <summary>
		/// Pre-incremented in PushAction, so the first action after a reset gets id 1.
		/// </summary>
		protected int ActionId;
		/// <summary>
		/// Highest action id the server has answered; sent as LastReadActionId and used to split
		/// answered actions from pending ones.
		/// </summary>
		protected int LastActionId;
		protected bool Locked;

		/// <summary>
		/// Serves both as the result buffer and as the lock object shared by worker-thread
		/// callbacks and the main thread.
		/// </summary>
		protected Queue<HttpAsyncResult> HttpResultQueue;
		/// <summary>
		/// Set when each request is created; both the 30-second timeout and the 10-second sync
		/// interval are measured from it.
		/// </summary>
		protected DateTime LastRequestAt;
		protected WebRequest LastWebRequest;
		protected HttpAsyncParams LastAsyncParam;
		protected bool Aborted;
		/// <summary>
		/// Makes the next unlocked MakeNewRequest sync without waiting for the interval.
		/// </summary>
		protected bool SyncNowFlag;

		private void OnEnable()
		{
			Locked = false;
			LastRequestAt = DateTime.Now;
			Aborted = false;
			SyncNowFlag = false;
			LastWebRequest = null;
			LastAsyncParam = null;

			HttpResultQueue = new Queue<HttpAsyncResult>();
			ActionId = 0;
			// These ServicePointManager settings are process-wide: requests skip any proxy, POST
			// bodies go out without waiting for a 100-continue reply, and many parallel
			// connections are allowed.
			WebRequest.DefaultWebProxy = null;
			ServicePointManager.Expect100Continue = false;
			ServicePointManager.DefaultConnectionLimit = 1000;
		}

		public void PushAction(BaseAction action, Action<BaseAction.ERROR_CODE, BaseAction> server_callback)
		{
			List<object> args = new List<object>();
			if (action.Args != null)
				args.AddRange(action.Args);

			// The wrapper gets its own Args list, and the id is taken here, so ids follow push
			// order.
			ReservedActionQueue.Add(new ActionWithCallbackWrapper()
				{ ActionName = action.GetType().Name, Action = action, Args = args, ExecuteTime = action.SessionContext.ActionTime, ActionId = ++this.ActionId, ActionCallback = server_callback});
			// Only server-run actions force an early sync; others wait for the 10-second interval
			// or for the next forced sync.
			if (action.RunOnServer)
			{
				SyncNow();
			}

			// Both queues are persisted with the token after every push, so the saved list always
			// includes the action just added.
			SessionManager.Instance.SaveTokenAndActions(AccessToken, ActionQueue.Concat(ReservedActionQueue).ToList());
		}

		public void PushRequest(RequestWithCallbackWrapper request)
		{
			RequestQueue.Add(request);
		}

		protected void SyncNow()
		{
			SyncNowFlag = true;
		}

		/// <summary>
		/// Restarts action ids at 1 for the new token; the queues are kept and saved with it.
		/// </summary>
		public void SetLoginInfo(string accessToken)
		{
			this.AccessToken = accessToken;
			this.ActionId = 0;
			this.LastActionId = 0;
			SessionManager.Instance.SaveTokenAndActions(AccessToken, ActionQueue.Concat(ReservedActionQueue).ToList());
		}

		/// <summary>
		/// Null postDatas gives a GET; any dictionary, even an empty one, gives a POST, since an
		/// empty one still serializes to "" rather than null. Keys are written as-is and only
		/// values are URL-escaped, so {"Data": "{...}"} becomes "Data=" followed by the escaped
		/// JSON.
		/// </summary>
		protected void PostWebRequest(string url, Dictionary<string, string> postDatas = null, Action<string, object> callback = null, Action<Exception, object> exceptionCallback = null, object state = null)
		{
			string serializedPostData = null;
			if (null != postDatas)
			{
				StringBuilder sb = new StringBuilder();
				bool first = true;
				foreach (KeyValuePair<string, string> kv in postDatas)
				{
					if (first)
						first = false;
					else
						sb.Append("&");

					sb.Append(kv.Key);
					sb.Append("=");
					sb.Append(WWW.EscapeURL(kv.Value));
				}

				serializedPostData = sb.ToString();
			}

			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
			// Only deflate is offered, and HandleRequestResponse inflates the body only when the
			// response declares that encoding.
			webRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "deflate");

			// Kept for AbortRequest and CheckRequestTimeout; the timer starts here and no later
			// stage refreshes it, so the whole round trip counts toward the timeout.
			this.LastWebRequest = webRequest;
			this.LastRequestAt = DateTime.Now;

			if (null != serializedPostData)
			{
				webRequest.Method = "POST";
				webRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
				DoRequestResponse(webRequest, HttpAsyncParams.AsyncTypes.Request, serializedPostData, callback, exceptionCallback, state);
			}
			else
			{
				webRequest.Method = "GET";
				DoRequestResponse(webRequest, HttpAsyncParams.AsyncTypes.Response, null, callback, exceptionCallback, state);
			}
		}

		/// <summary>
		/// Starts one stage of a three-stage chain: Request opens the request stream, RequestWrite
		/// writes the UTF-8 body, Response reads the reply. Each stage completes in
		/// HandleRequestResponse, which starts the next one with fresh params; a GET starts
		/// directly at Response.
		/// </summary>
		private void DoRequestResponse(HttpWebRequest webRequest, HttpAsyncParams.AsyncTypes asyncType, string serializedPostData, Action<string, object> callback, Action<Exception, object> exceptionCallback, object state, Stream requestStream = null)
		{
			HttpAsyncParams asyncParam = new HttpAsyncParams()
			{
				AsyncType = asyncType,
				RequestData = serializedPostData,
				SuccessCallback = callback,
				ExceptionCallback = exceptionCallback,
				WebRequest = webRequest,
				State = state,
				RequestStream = requestStream,
				Aborted = false
			};

			// Updated at every stage so AbortRequest always marks the params of the stage now
			// pending.
			LastAsyncParam = asyncParam;

			if (asyncType == HttpAsyncParams.AsyncTypes.Request)
			{
				webRequest.BeginGetRequestStream(HandleRequestResponse, asyncParam);
				return;
			}

			if (asyncType == HttpAsyncParams.AsyncTypes.RequestWrite)
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(serializedPostData);
				requestStream.BeginWrite(bytes, 0, bytes.Length, HandleRequestResponse, asyncParam);
				return;
			}

			webRequest.BeginGetResponse(HandleRequestResponse, asyncParam);
		}

		/// <summary>
		/// Runs on a worker thread, so it touches no shared state except HttpResultQueue under its
		/// lock; handlers run later from ProcessResultQueue.
		/// </summary>
		private void HandleRequestResponse(IAsyncResult ar)
		{
			HttpAsyncParams asyncParam = ar.AsyncState as HttpAsyncParams;

			// A stage finishing after a timeout is dropped, because AbortRequest has already
			// queued an error for it.
			if (asyncParam.Aborted)
				return;

			try
			{
				if (asyncParam.AsyncType == HttpAsyncParams.AsyncTypes.Request)
				{
					Stream stream = asyncParam.WebRequest.EndGetRequestStream(ar);
					DoRequestResponse(asyncParam.WebRequest, HttpAsyncParams.AsyncTypes.RequestWrite, asyncParam.RequestData, asyncParam.SuccessCallback, asyncParam.ExceptionCallback, asyncParam.State, stream);
					return;
				}
				
				if (asyncParam.AsyncType == HttpAsyncParams.AsyncTypes.RequestWrite)
				{
					asyncParam.RequestStream.EndWrite(ar);
					// The body must be closed before the response is requested.
					asyncParam.RequestStream.Close();
					DoRequestResponse(asyncParam.WebRequest, HttpAsyncParams.AsyncTypes.Response, null, asyncParam.SuccessCallback, asyncParam.ExceptionCallback, asyncParam.State);
					return;
				}

				WebResponse response = asyncParam.WebRequest.EndGetResponse(ar);

				byte[] theBuffer;
				using (Stream responseStream = response.GetResponseStream()) {
					MemoryStream theStream = new MemoryStream();
					// The whole response body is buffered in memory before decoding.
					responseStream.CopyTo(theStream);
					theBuffer = theStream.ToArray();
				}

				string resultData = null;
				string[] contentEncoding = response.Headers.GetValues("Content-Encoding");
				if (contentEncoding != null && contentEncoding.Contains("deflate")) {
					resultData = System.Text.Encoding.UTF8.GetString(Galnovik.Util.ZlibDecoder.Inflate(theBuffer).ToArray());
				} else {
					resultData = System.Text.Encoding.UTF8.GetString(theBuffer);
				}

				lock (HttpResultQueue)
				{
					// Rechecked under the same lock AbortRequest holds while setting Aborted, so a
					// timeout and a late success can never both be queued.
					if (!asyncParam.Aborted)
					{
						HttpResultQueue.Enqueue(new HttpAsyncResult()
							{
								AsyncResult = HttpAsyncResult.AsyncResults.Success,
								AsyncParam = asyncParam,
								ExceptionData = null,
								HttpResponseData = resultData
							});
					}
				}
			}
			catch (Exception e)
			{
				// Any failure in any stage, including a WebException for an error HTTP status,
				// becomes an Exception result for the registered exception callback.
				if (!asyncParam.Aborted) {
					HandleRequestError(asyncParam, e);
				}
			}
		}

		/// <summary>
		/// Called from worker threads and from AbortRequest, which already holds this lock; Monitor
		/// locks are re-entrant, so the nested lock does not block.
		/// </summary>
		private void HandleRequestError(HttpAsyncParams asyncParam, Exception e)
		{
			lock (HttpResultQueue)
			{
				HttpResultQueue.Enqueue(new HttpAsyncResult()
					{
						AsyncResult = HttpAsyncResult.AsyncResults.Exception,
						AsyncParam = asyncParam,
						ExceptionData = e,
						HttpResponseData = null
					});
			}
		}

		/**********************************
		 * 
		 * Unity Methods
		 * 
		 **********************************/

		// Update is called once per frame
		protected void Update () {
			// Order matters: a timeout error queued here is delivered by ProcessResultQueue in the
			// same frame, its handler unlocks, and MakeNewRequest can then send the next request
			// right away.
			CheckRequestTimeout();
			ProcessResultQueue();
			MakeNewRequest();
		}

		/// <summary>
		/// With TIMEOUT_MILLISEC at 30000, a request created at t and still locked at t+30.001 s is
		/// aborted.
		/// </summary>
		private void CheckRequestTimeout()
		{
			const int TIMEOUT_MILLISEC = 30 * 1000;
			if (Locked && !Aborted)
			{
				DateTime now = DateTime.Now;
				if ((now - LastRequestAt).TotalMilliseconds > TIMEOUT_MILLISEC)
				{
					AbortRequest();
				}
			}
		}

		/// <summary>
		/// Marks the current stage aborted so late callbacks are ignored, closes an open request
		/// stream, and queues a "request timed out" exception; the matching exception handler then
		/// reports the failure and unlocks.
		/// </summary>
		private void AbortRequest()
		{
			lock (HttpResultQueue)
			{
				var lastAsyncParam = LastAsyncParam;
				if (lastAsyncParam != null)
				{
					lastAsyncParam.Aborted = true;
					if (lastAsyncParam.RequestStream != null)
						lastAsyncParam.RequestStream.Close();
					HandleRequestError(lastAsyncParam, new Exception("request timed out"));
					LastAsyncParam = null;
				}
			}

			LastWebRequest.Abort();
			Aborted = false;
		}

		/// <summary>
		/// TryEnter keeps the main thread from waiting: if a worker holds the lock, results wait
		/// for the next frame. Callbacks run while the lock is held, so workers finishing meanwhile
		/// block until the loop ends.
		/// </summary>
		private void ProcessResultQueue()
		{
			if (Monitor.TryEnter(HttpResultQueue)) {
				try
				{
					while (HttpResultQueue.Count > 0)
					{
						HttpAsyncResult result = HttpResultQueue.Dequeue();
						if (result.AsyncResult == HttpAsyncResult.AsyncResults.Success)
						{
							if (result.AsyncParam.SuccessCallback != null)
								result.AsyncParam.SuccessCallback(result.HttpResponseData, result.AsyncParam.State);
						}
						else if (result.AsyncResult == HttpAsyncResult.AsyncResults.Exception)
						{
							if (result.AsyncParam.ExceptionCallback != null)
								result.AsyncParam.ExceptionCallback(result.ExceptionData, result.AsyncParam.State);
						}
					}
				}
				finally
				{
					Monitor.Exit(HttpResultQueue);
				}
			}
		}

		/// <summary>
		/// One-off requests take priority over action syncs, and only one request is in flight at a
		/// time. Example: a server-run action pushed while unlocked is moved into ActionQueue on
		/// the next frame and, with SyncNowFlag set, sent at once unless a one-off request is
		/// waiting.
		/// </summary>
		private void MakeNewRequest()
		{
			if (this.Locked) return;

			try
			{
				//NOTE : locked를 안잠그는 상태에서 예약 큐에 있는 Action은 다음번 HTTP 요청을 할때 추가되도록 처리함.
				if (ReservedActionQueue.Count > 0)
				{
					ActionQueue.AddRange(ReservedActionQueue);
					ReservedActionQueue.Clear();
				}
				if (RequestQueue.Count > 0)
				{
					// The head stays queued until a handler removes it; Lock below keeps it from
					// being sent twice.
					RequestWithCallbackWrapper request = RequestQueue[0];

					Dictionary<string, string> postDatas = new Dictionary<string, string>();
					string serializedData = LanneRo.Convert.JsonConverter.ToJSON(request.Request);
					postDatas.Add("Data", serializedData);
					// The endpoint is the base URL plus the request's Name, and the wrapper
					// travels as state so the handlers can recover it.
					PostWebRequest(OUtil.ServerUrl + request.Name, postDatas, RequestSuccessHandler, RequestExceptionHandler, request);

					// Handlers are only invoked from ProcessResultQueue in a later Update, so Lock
					// is always in place before any of them runs.
					Lock();

					return;
				}

				DateTime now = DateTime.Now;
				// Any request, including a one-off one, restarts the 10-second clock.
				if ((now - LastRequestAt).TotalMilliseconds >= 10000 || SyncNowFlag)
				{
					// The flag is cleared even when there is nothing to send.
					SyncNowFlag = false;
					if (ActionQueue.Count > 0)
					{
						var packetActions = new List<ProjectN.Packet.ActionWrapper>();
						// The wrappers derive from ActionWrapper and are posted as they are; every
						// still-unanswered action is resent with each sync.
						foreach (ActionWithCallbackWrapper action in ActionQueue)
							packetActions.Add(action);
						SyncRequest syncRequest = new SyncRequest() { Actions = packetActions, AccessToken = this.AccessToken, LastReadActionId = this.LastActionId };

						Dictionary<string, string> postDatas = new Dictionary<string, string>();
						string serializedData = LanneRo.Convert.JsonConverter.ToJSON(syncRequest);

						postDatas.Add("Data", serializedData);
						PostWebRequest(OUtil.ServerUrl + "sync", postDatas, ActionSuccessHandler, ActionExceptionHandler);

						Lock();
					}
				}
			}
			catch (System.Exception ex)
			{
				// Unlocking before rethrowing keeps a failed send from leaving the sender locked.
				if (Locked)
					Unlock();

				throw ex;
			}
		}

		/// <summary>
		/// The response JSON is deserialized into the wrapper's ResponseType, and the untyped
		/// callback is invoked with (ErrorCode.Success, response). It runs before the head is
		/// removed; a request pushed from inside it lands behind the head, so index 0 is still this
		/// one.
		/// </summary>
		private void RequestSuccessHandler(string result, object state)
		{
			RequestWithCallbackWrapper request = state as RequestWithCallbackWrapper;
			object response;
			if (result != null)
				response = LanneRo.Convert.JsonConverter.ToObject(request.ResponseType, result);
			else
				response = null;

			request.RequestCallback.DynamicInvoke(ErrorCode.Success, response);
			RequestQueue.RemoveAt(0);

			Unlock();
		}

		/// <summary>
		/// Every failure, including the timeout, is reported as ErrorCode.Timeout with a null
		/// response, and the request is dropped, not retried. Exceptions in the body are swallowed
		/// so Unlock always runs.
		/// </summary>
		private void RequestExceptionHandler(Exception e, object state)
		{
			try {
				RequestWithCallbackWrapper request = state as RequestWithCallbackWrapper;
				RequestQueue.RemoveAt(0);

				request.RequestCallback.DynamicInvoke(ErrorCode.Timeout, null);

				WebException webEx = e as WebException;
				if (webEx != null && webEx.Response != null) {
					byte[] theBuffer;
					using (Stream responseStream = webEx.Response.GetResponseStream()) {
						theBuffer = new byte[webEx.Response.ContentLength];
						responseStream.Read(theBuffer, 0, theBuffer.Length);
					}
				}
			} catch (System.Exception) {
			}

			Unlock();
		}

		private void ActionSuccessHandler(string result, object state)
		{
			var syncResult = LanneRo.Convert.JsonConverter.ToObject<ProjectN.Packet.Response.SyncResponse>(result);

			// On an expired token all sent actions are dropped without callbacks; the popup shows
			// only for release logins on a test level or by a test user.
			if (syncResult.SyncResult == ProjectN.Packet.Response.SyncResponse.SyncResultCode.EXPIRED_TOKEN)
			{
				ActionQueue.Clear();
				Unlock();

				if (OLOD.Instance.Session.LoginState != null) {
					if (OLOD.Instance.Session.LoginState.IsRelease) {
						if (OLOD.Instance.Session.LoginState.IsTestlevel ||
						    OLOD.Instance.Session.LoginState.IsTestUser) {
							MonoSingleton<WindowManager>.Instance.OpenYesPopup(OConstant.TEST_USER, (bool ok) => {
							});
						}
					}
				}

				return;
			}

			// The server's user state replaces the local one before pending actions are replayed
			// on it.
			SessionManager.Session.UserState = syncResult.UserState;
			// Example: LastActionId 3 and results for ids 4 and 5 give 5; with no results it stays
			// at 3.
			int maxActionIdReceived = LastActionId;
			foreach (ProjectN.State.ActionExecuteResult aer in syncResult.Results)
			{
				if (aer.ActionId > maxActionIdReceived)
					maxActionIdReceived = aer.ActionId;
			}

			// Actions pushed while this sync was in flight are not in it either.
			List<ActionWithCallbackWrapper> rerunQueue = ActionQueue.Concat(ReservedActionQueue).ToList();
			// Actions above that id are unanswered and are run again on the fresh server state, so
			// the local state keeps their effects. With ids 4 to 7 pending and 5 answered, 6 and 7
			// rerun.
			for (int i = 0; i < rerunQueue.Count; ++i)
			{
				ActionWithCallbackWrapper awc = rerunQueue[i];
				if (awc.ActionId > maxActionIdReceived)
				{
					BaseAction action = awc.Action;
					action.SessionContext.UserState = SessionManager.Session.UserState;
					action.Run();
				}
			}

			Dictionary<int, ProjectN.State.ActionExecuteResult> actionExecuteResult = new Dictionary<int, ProjectN.State.ActionExecuteResult>();
			foreach (ProjectN.State.ActionExecuteResult aer in syncResult.Results)
			{
				// Results must not repeat an ActionId, since Add throws on a duplicate key.
				actionExecuteResult.Add(aer.ActionId, aer);
			}
			List<ActionWithCallbackWrapper> leftQueue = new List<ActionWithCallbackWrapper>();

			for (int i = 0; i < ActionQueue.Count; ++i)
			{
				ActionWithCallbackWrapper awc = ActionQueue[i];
				BaseAction action = awc.Action;

				if (awc.ActionId <= maxActionIdReceived)
				{
					ProjectN.State.ActionExecuteResult aer;
					// An answered action with no result entry is reported as SUCCESS.
					if (! actionExecuteResult.TryGetValue(awc.ActionId, out aer))
					{
						if (awc.ActionCallback != null)
							awc.ActionCallback(BaseAction.ERROR_CODE.SUCCESS, action);
					}
					else
					{
						if (awc.ActionCallback != null)
						{
							if (!string.IsNullOrEmpty(aer.PackedExtraResult))
							{
								// The extra result is deserialized into the type named by the
								// action's ActionAttribute and stored through reflection in a
								// non-public instance field named ExtraResult; if GetField finds
								// no such field, SetValue throws.
								Type t = action.GetType();
								var customAttr = t.GetCustomAttributes(false);
								foreach (var attr in customAttr)
								{
									ActionAttribute aattr = attr as ActionAttribute;
									if (aattr != null)
									{
										object extraResult = LanneRo.Convert.JsonConverter.ToObject(aattr.ExtraResultType, aer.PackedExtraResult);
										t.GetField("ExtraResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(action, extraResult);
									}
								}
							}

							awc.ActionCallback(aer.RunResult, action);
						}
					}
				}
				else
				{
					// Unanswered actions stay in their original order for the next sync.
					leftQueue.Add(awc);
				}
			}

			// The answered id, the trimmed queue and the saved copy are updated together, so the
			// next sync resends only unanswered actions.
			LastActionId = maxActionIdReceived;
			ActionQueue = leftQueue;

			SessionManager.Instance.SaveTokenAndActions(AccessToken, ActionQueue.Concat(ReservedActionQueue).ToList());

			Unlock();
		}

		/// <summary>
		/// On any failure, each server-run action gets a TIMEOUT callback and is dropped, while
		/// local-only actions stay queued for the next sync. LastActionId is unchanged, and
		/// exceptions are swallowed so Unlock always runs.
		/// </summary>
		private void ActionExceptionHandler(Exception e, object state)
		{
			try {
				//타임아웃 되면 걍 에러내버리자
				List<ActionWithCallbackWrapper> leftQueue = new List<ActionWithCallbackWrapper>();

				foreach (ActionWithCallbackWrapper awc in ActionQueue)
				{
					if (! awc.Action.RunOnServer)
					{
						leftQueue.Add(awc);
						continue;
					}
					if (awc.ActionCallback != null)
						awc.ActionCallback(BaseAction.ERROR_CODE.TIMEOUT, awc.Action);
				}

				ActionQueue = leftQueue;

				WebException webEx = e as WebException;
				if (webEx != null && webEx.Response != null) {
					byte[] theBuffer;
					using (Stream responseStream = webEx.Response.GetResponseStream()) {
						theBuffer = new byte[webEx.Response.ContentLength];
						responseStream.Read(theBuffer, 0, theBuffer.Length);
					}
				}
			} catch (System.Exception) {
			}

			Unlock();
		}

		protected void Lock()
		{
			this.Locked = true;
		}

		/// <summary>
		/// Each handler calls this when it finishes, which lets MakeNewRequest send again in the
		/// same Update.
		/// </summary>
		protected void Unlock()
		{
			this.Locked = false;
		}
	}
}
