using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectN;
using ProjectN.Game;
using ProjectN.Helper;
using ProjectN.Session;
using Holoville.HOTween;
using Galnovik;
using MapPoint = ProjectN.Game.WorldmapData.MapPoint;
using MapAniObj = ProjectN.Game.WorldmapData.MapAniObj;

namespace ProjectN.Window
{
	/// <summary>
	/// world map object layer.
	/// </summary>
	public class WorldmapObjectLayer : MonoBehaviour
	{
		// 오브젝트 풀의 초기 세팅값
		private const int DEFAULT_STAGEBTN_POOL_COUNT		 = 20;
		private const int DEFAULT_LOCKBTN_POOL_COUNT 		 = 3;
		private const int DEFAULT_FRIENDTAG_POOL_COUNT 		 = 10;
		private const int DEFAULT_MAPANIOBJ_POOL_COUNT		 = 3;
		
		private const int MAX_FRIEND_TAG_COUNT				 = 2;

		private int latestPlayerStageID		 				 = -1;
		
		#region fields

		// 월드맵 데이터
		public WorldmapData WorldmapData;

		private GameObject objectLayer;

		// dynamic objects
		private GameObject playerStageTag;

		/// <summary>
		/// Tag list of the stage where the player tag is currently placed.
		/// </summary>
		private List<GameObject> lastFriendTagListOfPlayer	 = null;
		
		/// <summary>
		/// Key-value pairs: point id-point object game object
		/// </summary>
		private Dictionary<int, GameObject> pointMap;
		
		/// <summary>
		/// Key-value pairs: stage id-point object game object
		/// </summary>
		private Dictionary<int, GameObject> stageMap;
		
		/// <summary>
		/// Key-value pairs: lock id-point object game object
		/// </summary>
		private Dictionary<int, GameObject> lockMap;

		private Dictionary<int, List<GameObject>> stageFriendTagMap;

		/// <summary>
		/// map에 표시되는 배경 애니메이션
		/// Key-value pairs : index - animation object
		/// </summary>
		private Dictionary<int, GameObject> mapAniObjMap;

		// object pools
		private ObjectPool<GameObject> stageBtnPool			 = null;
		private ObjectPool<GameObject> lockBtnPool			 = null;
		private ObjectPool<GameObject> friendTagPool		 = null;
		private ObjectPool<GameObject> mapAniObjPool		 = null;
		
		// object pool 태그들을 모여있는 그룹오브젝트이다
		private GameObject objectPoolGroup 					 = null;

		// Model / UI
		public StageButton StageBtnPrefab;
		public StageIDStore LockBtnPrefab;
		public FriendTag FriendTagPrefab;
		public PlayerTag PlayerTagPrefab;
		public UITweenSprite MapAniObjPrefab;
		public WorldmapScroll MapScroll;
		
		public bool ButtonClickAvailable 						 = true;
		private int unfoldedFriendTagStageID					 = -1;
		private bool playerIsVisible							 = true;
		#endregion

		#region Private Methods
		
		/// <summary>
		/// Finds the stage game object.
		/// </summary>
		/// <returns>
		/// The stage game object.
		/// </returns>
		/// <param name='stageID'>
		/// 얻으려는 Stage gameobject 의 아이디.
		/// </param>
		private GameObject FindStageGameObject (int stageID)
		{
			if (null == stageMap) return null;
			
			GameObject stageObj = null;
			
			if (stageMap.TryGetValue(stageID, out stageObj))
				return stageObj;
			
			return null;
		}
		
		/// <summary>
		/// Finds the stage position.
		/// </summary>
		/// <returns>
		/// The stage position.
		/// </returns>
		/// <param name='stageID'>
		/// Stage I.
		/// </param>
		private Vector3 FindStagePosition (int stageID)
		{
			var stageObj = FindStageGameObject(stageID);
			if (null != stageObj)
				return stageObj.transform.localPosition;
			
			try
			{
				var point = WorldmapData.MapPoints
					.Where(p => ((p.type == MapPoint.Type.Stage) && (p.data == stageID)))
					.Single();

				return new Vector3(point.pos.x, point.pos.y, 0);
			}
			catch (Exception)
			{
			}
			return new Vector3();
		}
		
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Init this instance.
		/// </summary>
		public void Init ()
		{
			objectLayer = gameObject;
			
			pointMap 				= new Dictionary<int, GameObject>();
			stageMap 				= new Dictionary<int, GameObject>();
			lockMap 				= new Dictionary<int, GameObject>();
			stageFriendTagMap = new Dictionary<int, List<GameObject>> ();
			mapAniObjMap	  = new Dictionary<int, GameObject> ();
			
			poolInit();
		}
		
		/// <summary>
		/// Refresh this instance.
		/// </summary>
		public void Refresh ()
		{
			initPlayerTag();
			
			dynamicUserTagsLoadUnLoad();
			
			OnShow();
		}
		
		/// <summary>
		/// Call when this Window fully appear by hided state.
		/// </summary>
		public void OnShow ()
		{
			ButtonClickAvailable = true;
			
			RefreshUserObjects();
			RefreshStageLockEnabledState();
			RefreshStageStar();
		}

		/// <summary>
		/// Raises the panel press event.
		/// </summary>
		public void OnPanelPress (bool pressed)
		{
			if (unfoldedFriendTagStageID != -1)
			{
				foldCurrentUnfoldedFriendTag();
			}
		}
		
		/// <summary>
		/// Init the player tag.
		/// </summary>
		private void initPlayerTag ()
		{
			if (null == playerStageTag)
			{
				playerStageTag = NGUITools.AddChild(objectLayer, PlayerTagPrefab.gameObject);
				
				var onClickNotifier = playerStageTag.GetComponent<OUIButton>();
				// player tag clicked event handler
				if (onClickNotifier)
				{
					EventDelegate.Add(onClickNotifier.onClick,
					                  new EventDelegate.Callback(OnPlayerTagClicked));
				}
			}
			
			resetPlayerTagPosition();
			
			var playerTag = playerStageTag.GetComponent<PlayerTag>();
			playerTag.SetPicture(SessionManager.Session.SocialUserData.ImageUrl);
			playerTag.SetDepth(7);
		}
		
		public void DynamicLoad (float beginOffsetY, float endOffsetY)
		{
			this.dynamicMapPointLoadUnLoad(beginOffsetY, endOffsetY);
			this.dynamicMapAniObjLoadUnLoad(beginOffsetY, endOffsetY);
			this.dynamicUserTagsLoadUnLoad();
		}
		
		/// <summary>
		/// Dynamic load/unload map objects in the spread parts.
		/// </summary>
		private void dynamicMapPointLoadUnLoad (float beginOffsetY, float endOffsetY)
		{
			// purify unloaded map objects
			var unloadedPointList = new List<int>();
			foreach (var pMap in pointMap)
			{
				if ((pMap.Value.transform.localPosition.y < beginOffsetY)
				    || (endOffsetY < pMap.Value.transform.localPosition.y))
				{
					// check lock button
					bool bLock = false;
					// Pooled stage buttons keep Unity's "(Clone)" suffix from instantiation, so
					// any point object whose name differs from the stage prefab's clone name is
					// treated as a lock button and returned to the lock pool.
					if (pMap.Value.gameObject.name != StageBtnPrefab.name + "(Clone)")
						bLock = true;
					
					// pop map point object
					int index = pMap.Value.GetComponent<StageIDStore>().IDData;
					if (bLock)
						lockMap.Remove(index);
					else
					{
						stageMap.Remove(index);
						// 본인화 친구화상을 모두 unload
						this.unloadFriendTagsFromStage(index);
					}
					
					if (bLock)
						lockBtnPool.Push(pMap.Value);
					else
						stageBtnPool.Push(pMap.Value);
					
					unloadedPointList.Add(pMap.Key);
				}
			}
			
			// remove unloaded map objects from point map
			unloadedPointList.ForEach(key => pointMap.Remove(key));
			
			// get current
			var state = SessionManager.Session.UserState.Episode;
			
			// determine next load map objects and load
			foreach (var point in WorldmapData.MapPoints)
			{
				// check pos
				if ((beginOffsetY <= point.pos.y) && (point.pos.y <= endOffsetY))
				{
					// check loaded map point
					GameObject pMap;
					// A point already present with a live object is skipped, so repeated calls for
					// overlapping ranges never pop a second object for the same point id.
					if (pointMap.TryGetValue(point.id, out pMap))
						if (null != pMap)
							continue;
					
					// map point load
					var newPointGameObject = createMapPointObject(point);
					pointMap.Add(point.id, newPointGameObject);
					if (point.type == MapPoint.Type.Stage)
					{
						// stage point load
						int stageid = point.data;
						// stageMap is keyed by stage id (point.data), not point id, so two stage
						// points with the same data value would make Add throw.
						stageMap.Add(stageid, newPointGameObject);
						refreshStageButtonEnabledState(newPointGameObject);
						
						var control = newPointGameObject.GetComponent<StageButton>();
						if (null != control)
							control.SetStar(state.GetStar(stageid));
					}
					else if (point.type == MapPoint.Type.Lock)
					{
						// lock point load
						lockMap.Add(point.data, newPointGameObject);
						refreshLockButtonEnabledState(newPointGameObject);
					}
				}
			}
		}
		
		/// <summary>
		/// Dynamic load/unload map animation objects in the spread parts.
		/// </summary>
		/// <param name='beginOffsetY'>
		/// Begin offset y.
		/// </param>
		/// <param name='endOffsetY'>
		/// End offset y.
		/// </param>
		private void dynamicMapAniObjLoadUnLoad (float beginOffsetY, float endOffsetY)
		{
			// unload map animation objects
			var unloadedAniObjList = new List<int>();

			foreach (var aniObj in mapAniObjMap)
			{
				var sprite = aniObj.Value.GetComponent<UISprite>();
				var beginY = aniObj.Value.transform.localPosition.y;
				var endY = aniObj.Value.transform.localPosition.y + sprite.height;

				// check pos
				if ((beginOffsetY > endY) || (endOffsetY < beginY))
				{
					mapAniObjPool.Push(aniObj.Value);
					unloadedAniObjList.Add(aniObj.Key);
				}
			}

			// remove unloaded map animation objects from map
			unloadedAniObjList.ForEach(key => mapAniObjMap.Remove(key));

			// load map animation obejcts
			// 키는 1부터 시작한다.
			int aniObjKey = 1;
			foreach (var aniObj in WorldmapData.MapAniObjects)
			{
				// check pos
				if ((beginOffsetY > (aniObj.pos.y + aniObj.size.height)) || (endOffsetY < aniObj.pos.y))
				{
					aniObjKey++;
					continue;
				}

				// check loaded map point
				if (mapAniObjMap.ContainsKey(aniObjKey))
				{
					aniObjKey++;
					continue;
				}

				// load animation object
				var newMapAniObject = this.createMapAniObject(aniObj);
				mapAniObjMap.Add(aniObjKey, newMapAniObject);

				aniObjKey++;
			}
		}

		/// <summary>
		/// Initiate Object Pool, but not pre-instantiate.
		/// </summary>
		private void poolInit()
		{
			// Friend tags are parked under this separate group object while pooled, so inactive
			// tags do not sit under the map layer.
			objectPoolGroup = new GameObject("ObjectPool");

			// StageBtn
			stageBtnPool = new ObjectPool<GameObject>(
				DEFAULT_STAGEBTN_POOL_COUNT,
				() => {
					var newObj = NGUITools.AddChild(this.objectLayer, this.StageBtnPrefab.gameObject);
					var btnElement = newObj.GetComponent<OUIButton>();
					if (btnElement)
					{
						EventDelegate.Add(btnElement.onClick, new EventDelegate.Callback(OnStageButtonClicked));
					}
					newObj.SetActive(false);
					return newObj;
				},
				(obj) => {
					// The release callback clears the star count so a recycled button never shows
					// the previous stage's rating before SetStar is called again.
					var script = obj.GetComponent<StageButton>();
					if (null != script) script.SetStar(0);
					obj.SetActive(false);
					return obj;
				}
			);

			// LockBtn
			lockBtnPool = new ObjectPool<GameObject>(
				DEFAULT_LOCKBTN_POOL_COUNT,
				() => {
					var newObj = NGUITools.AddChild(this.objectLayer, this.LockBtnPrefab.gameObject);
					var btnElement = newObj.GetComponent<OUIButton>();
					if (btnElement)
					{
						EventDelegate.Add(btnElement.onClick, new EventDelegate.Callback(OnLockButtonClicked));
					}
					newObj.SetActive(false);
					return newObj;
				},
				(obj) => {
					obj.SetActive(false);
					return obj;
				}
			);
			
			// FriendTag
			friendTagPool = new ObjectPool<GameObject>(
				DEFAULT_FRIENDTAG_POOL_COUNT,
				() => {
					var newObj = UnityEngine.Object.Instantiate(FriendTagPrefab.gameObject);
					newObj.transform.parent = objectPoolGroup.transform;
					var btnElement = newObj.GetComponent<OUIButton>();
					if (btnElement)
					{
						EventDelegate.Add(btnElement.onClick, new EventDelegate.Callback(OnFriendTagClicked));
					}
					newObj.SetActive(false);
					return newObj;
				},
				(obj) =>
				{
					var trans = obj.transform;
					trans.parent = objectPoolGroup.transform;
					trans.localPosition = Vector3.zero;
					trans.localScale = Vector3.one;
					obj.SetActive(false);
					return obj;
				}
			);

			// MapAniObjPrefab
			this.mapAniObjPool = new ObjectPool<GameObject > (
				DEFAULT_MAPANIOBJ_POOL_COUNT,
				() =>
				{
					var newObj = NGUITools.AddChild( this.objectLayer, this.MapAniObjPrefab.gameObject );
					newObj.SetActive( false );
					return newObj;
				},
				( obj ) =>
				{
					// The sprite tween is stopped before reuse so it does not keep running on a
					// pooled, inactive object.
					obj.GetComponent<UITweenSprite>( ).StopTween( );
					var trans = obj.transform;
					trans.localPosition = Vector3.zero;
					trans.localScale = Vector3.one;
					trans.localRotation = Quaternion.Euler( Vector3.zero );
					obj.SetActive( false );
					return obj;
				}
			);
		}
		
		public void RefreshStageStar ()
		{
			if (null == pointMap)
				return;
			
			var state = SessionManager.Session.UserState.Episode;
			
			foreach (var p in stageMap)
			{
				var control = p.Value.GetComponent<StageButton>();
				if (null != control)
					control.SetStar(state.GetStar(p.Key));
			}
			
		}

		public void RefreshUserObjects()
		{
			int currentStage = this.getCurrentStageID();

			// On the first call there is no previous stage, so the current one is taken as the
			// latest and no move animation plays.
			if (latestPlayerStageID == -1)
			{
				latestPlayerStageID = currentStage;
			}

			if (null == playerStageTag)
				return;

			// A retry of the same stage goes through the no-move branch even if the stage id
			// changed, so the marker is not animated.
			bool restart = WindowManager.Instance.EventQueue.IsTriggered(WindowManager.WindowTrigger.RetryStageClicked, false);

			//move player tag
			if (latestPlayerStageID == currentStage || restart)
			{
				this.dynamicUserTagsLoadUnLoad();
				this.processAfterStageTriggers();
			}
			else
			{
				// 스테이지가 바뀌었다
				//  맵을 스크롤한 다음 태그를 이전 stage 위치로 옮기고 Tween으로 현재 stage 위치까지 이동시킨다.
				var tagPosLatest = this.calculatePlayerTagFoldedPosition(currentStage);

				// Stage 0 has no previous stage to animate from, so the marker is simply placed.
				if (currentStage == 0)
				{
					// reset player position
					this.resetPlayerTagPosition();
				}
				else
				{
					// The map is scrolled to the new stage first so the tween from the previous
					// stage position to the new one is visible on screen.
					this.MapScroll.MoveScrollToYPos(tagPosLatest.y);

					// move player with animation
					var tagPosLastBefore = this.calculatePlayerTagFoldedPosition(currentStage - 1);
					playerStageTag.transform.localPosition = tagPosLastBefore;
					// Clicks stay disabled during the 0.8 second move; processAfterStageTriggers
					// also leaves them disabled, and OnShow is where they are set back to true.
					ButtonClickAvailable = false;
					HOTween.To(playerStageTag.transform,
						0.8f,
						new TweenParms().
						Prop("localPosition", tagPosLatest).
						OnComplete(() => {
									
									// reload user tags
									this.dynamicUserTagsLoadUnLoad();
									
									// process after stage
									this.processAfterStageTriggers();
								}
								)
					);
				}
			}
			latestPlayerStageID = currentStage;
		}
		#endregion
		
		#region Map Object Creation and Tags

		private void resetPlayerTagPosition ()
		{
			if (null == playerStageTag)
				return;

			// The player tag is taken out of the list of the stage it was on before, so it is
			// never counted in two stages' tag lists.
			if (null != lastFriendTagListOfPlayer)
				lastFriendTagListOfPlayer.Remove(playerStageTag);

			var currentStage = this.getCurrentStageID();
			playerStageTag.transform.localPosition = this.calculatePlayerTagFoldedPosition(currentStage);

			List<GameObject> friendTagList = null;
			// When the current stage has no stored list, a new list is made but not added to
			// stageFriendTagMap, so it holds only the player tag.
			if (!stageFriendTagMap.TryGetValue(currentStage, out friendTagList))
			{
				friendTagList = new List<GameObject>();
			}
			
			friendTagList.Add(playerStageTag);
			lastFriendTagListOfPlayer = friendTagList;
		}

		/// <summary>
		/// Unload friend tags of specified stage (Use BEFORE StageBtn pushes(unload stage objects process) in dynamicMapPointLoadUnLoad method)
		/// </summary>
		/// <param name='stageId'>
		/// Stage identifier.
		/// </param>
		private void unloadFriendTagsFromStage (int stageId)
		{
			List<GameObject> tagList = null;
			if (stageFriendTagMap.TryGetValue(stageId, out tagList))
			{
				// The player tag is not a pooled object, so it is removed before the list is
				// pushed back into the friend tag pool.
				if ((null != playerStageTag) && (tagList == lastFriendTagListOfPlayer))
				{
					lastFriendTagListOfPlayer = null;
					tagList.Remove(playerStageTag);
				}

				tagList.ForEach(tag => this.friendTagPool.Push(tag));
			}

			stageFriendTagMap.Remove(stageId);

			if (unfoldedFriendTagStageID == stageId)
				unfoldedFriendTagStageID = -1;
		}
		
		private void dynamicUserTagsLoadUnLoad ()
		{
			// get curr stageId
			var currStageId = getCurrentStageID();

			// get friend list
			var friendList = SocialHelper.GetFriendList();
			
			// compare relationship between map's stage object and friend's stage
			foreach (var target in stageMap)
			{
				var stageId = target.Value.GetComponent<StageIDStore>().IDData;
				
				List<GameObject> tagList = null;
				if (stageFriendTagMap.TryGetValue(stageId, out tagList))
				{
					// if hit state to player's stage, clear friend tags
					if (currStageId == stageId)
					{
						// Friend tags are cleared on the player's own stage and not rebuilt there,
						// so only the player marker shows on that stage.
						this.unloadFriendTagsFromStage(stageId);
						continue;
					}
					
					// if exist friend tags, no need to load
					if (tagList.Count > 0)
						continue;
				}
				
				// process display of player
				if (currStageId == stageId)
				{
					continue;
				}
				else
				{
					// collect friend list staying same stage
					var stageObject = this.FindStageGameObject(stageId);
					if (null == stageObject)
						continue;
					
					if (null == tagList)
					{
						tagList = new List<GameObject>();
						stageFriendTagMap.Add(stageId, tagList);
					}
					
					// Tags stack upward in list order: with index 0 the offset is +90, with index
					// 1 it is +110, and the depth rises from 5 so later tags draw on top.
					foreach (var friendData in friendList.Where(data => data.CurrentStage == stageId))
					{
						var depth = 5 + tagList.Count;
						var tagObject = this.createFriendTag(friendData, depth);
						tagObject.transform.localPosition = this.calculateFriendTagFoldedPosition(stageObject.transform.localPosition, tagList.Count);
						tagList.Add(tagObject);
						
						// playerTag is always 0 here because the player's stage was skipped above,
						// so each other stage shows at most MAX_FRIEND_TAG_COUNT (2) friends.
						int playerTag = (currStageId == stageId) ? 1 : 0;
						if (tagList.Count >= (MAX_FRIEND_TAG_COUNT - playerTag))
							break;
					}
				}
			}
			
			// 항상 플레이어는 실행
			if (null == this.playerStageTag)
				this.initPlayerTag();
			// 만약 위치 변경중이라면 재설정하지 않아야 한다.
			else if (!HOTween.IsTweening(this.playerStageTag.transform))
				this.resetPlayerTagPosition();
		}
		#endregion
		
		#region PlayerPassedStage/enabled state operations
		
		private int getLastUnlockIndex ()
		{
			return SessionManager.Session.UserState.Episode.LastUnlockIndex;
		}
		
		private int getMaxPlayableStage ()
		{
			return SessionManager.Session.UserState.Episode.PlayableStages();
		}
		
		private int getCurrentStageID ()
		{
			return SessionManager.Session.UserState.Episode.CurrentStage;
		}
		
		/// <summary>
		/// Refreshs the state of the stage lock enabled.
		/// Act only active object (hided objs will be skipped and refreshed when object activated)
		/// </summary>
		public void RefreshStageLockEnabledState ()
		{
			if (null == this.pointMap)
				return;
			
			foreach (var o in stageMap)
			{
				this.refreshStageButtonEnabledState(o.Value);
			}
			
			foreach (var o in lockMap)
			{
				this.refreshLockButtonEnabledState(o.Value);
			}
		}
		
		/// <summary>
		/// Refreshes the state of the stage button's enabled.
		/// Sets enabled state of stage button and player tag state by currentStage.
		/// </summary>
		/// <param name='stageObj'>
		/// Stage object.
		/// </param>
		private void refreshStageButtonEnabledState (GameObject stageObj)
		{
			var control = stageObj.GetComponent<StageButton>();
			
			var stage = stageObj.GetComponent<StageIDStore>().IDData; // stage id
			// A stage is enabled when it is at or before the current stage and below the playable
			// count; only the current stage is flagged as current.
			var bEnable = (stage <= getCurrentStageID()) && (stage < getMaxPlayableStage());
			var bCurrent = (stage == getCurrentStageID());
			control.SetEnable(bEnable, bCurrent);
		}
		
		
		/// <summary>
		/// Refreshes the state of the lock button's enabled.
		/// </summary>
		/// <param name='lockObj'>
		/// Lock object.
		/// </param>
		private void refreshLockButtonEnabledState (GameObject lockObj)
		{
			var btnControl = lockObj.GetComponent<OUIButton>();
			
			var state = SessionManager.Session.UserState.Episode;
			
			// stage clear조건으로 lock이 걸려있는지 여부
			var bStageClearLocked = state.LastUnlockIndex < state.UnlockCondition.Length && state.UnlockCondition[state.LastUnlockIndex] == state.CurrentStage + 1 && state.IsClearedStage(state.CurrentStage);
			
			int lockStage = lockObj.GetComponent<StageIDStore>().IDData;
			int lastUnlock = this.getLastUnlockIndex();

			// 이전 unlock 인덱스인 경우에는 열려있는 단추이다.
			// 현재 unlock 인덱스인 경우에는 stage clear 조건을 만족하면 열려있는 단추이다.
			if (lockStage < lastUnlock)
			{
				btnControl.isEnabled = true;
			}
			else if (lockStage == lastUnlock && bStageClearLocked)
			{
				btnControl.isEnabled = true;
			}
			else
			{
				btnControl.isEnabled = false;
			}

			// 이전 unlock 의 경우에는 스프라이트가 다르다
			if (lockStage < lastUnlock)
			{
				// Only earlier unlocks get the unlocked sprite; other lock buttons get the prefab's
				// locked sprite back, as a pooled button may come from an earlier unlock.
				btnControl.normalSprite = "stage_unlock";
			}
			else
			{
				btnControl.normalSprite = this.LockBtnPrefab.GetComponent<OUIButton>().normalSprite;
			}
		}
		#endregion
		
		#region Map Object/ValidData Creation & UnLoad
		
		private GameObject createMapPointObject (MapPoint point)
		{
			GameObject pMapGameObj = null;

			switch( point.type )
			{
				case MapPoint.Type.Stage:
					pMapGameObj = this.stageBtnPool.Pop( );
					break;
				case MapPoint.Type.Lock:
					pMapGameObj = this.lockBtnPool.Pop( );
					break;
			}
			
			// Point types other than Stage and Lock leave pMapGameObj null, so this line would
			// throw for them.
			pMapGameObj.SetActive(true);
			pMapGameObj.GetComponent<StageIDStore>().IDData = point.data;
			
			var pos = new Vector3(point.pos.x, point.pos.y, 0);
			pMapGameObj.transform.localPosition = pos;
			
			return pMapGameObj;
		}
		
		/// <summary>
		/// Creates the friend tag.
		/// </summary>
		/// <returns>
		/// The friend tag.
		/// </returns>
		/// <param name='friendData'>
		/// Friend data.
		/// </param>
		private GameObject createFriendTag (ClientFriendState friendData, int depth)
		{
			var friendTag = friendTagPool.Pop();
			
			var trans = friendTag.transform;
			trans.parent = objectLayer.transform;
			trans.localScale = Vector3.one;
			trans.localPosition = Vector3.zero;
			
			friendTag.SetActive(true);
			
			var tagControl = friendTag.GetComponent<FriendTag>();
			
			tagControl.StageID = friendData.CurrentStage;
			tagControl.FriendID = friendData.UID;
			tagControl.SetPicture(friendData.ImageUrl);
			
			tagControl.SetDepth(depth);
			
			return friendTag;
		}

		/// <summary>
		/// Creates the map ani object.
		/// </summary>
		/// <returns>
		/// The map animation object.
		/// </returns>
		/// <param name='aniObj'>
		/// Animation object.
		/// </param>
		private GameObject createMapAniObject(MapAniObj aniObj)
		{
			var newObj = mapAniObjPool.Pop();
			newObj.SetActive(true);

			var aniSprite = newObj.GetComponent<UITweenSprite>();
			aniSprite.spriteName = aniObj.sprite;
			aniSprite.width = aniObj.size.width;
			aniSprite.height = aniObj.size.height;
			aniSprite.pivot = UIWidget.Pivot.Bottom;
			aniSprite.depth = aniObj.depth;

			var pos = new Vector3(aniObj.pos.x, aniObj.pos.y, 0);
			newObj.transform.localPosition = pos;

			aniSprite.ApplyTween(aniObj.tweenType, true);
			
			return newObj;
		}
		#endregion
		
		#region After Stage Operations
		private void processAfterStageTriggers ()
		{
			// 버튼 사용 불가능
			ButtonClickAvailable = false;

			WindowManager.Instance.EventQueue.SendEvent(
				WindowManager.WindowEvent.OnStageEnd_WorldmapReady);
		}
		#endregion
		
		#region Button Tag Position Calculation
		private Vector3 calculatePlayerTagFoldedPosition (int stageID)
		{
			var basePosition = FindStagePosition(stageID);

			List<GameObject> tagList = null;
			if (this.stageFriendTagMap.TryGetValue(stageID, out tagList))
				return this.calculateFriendTagFoldedPosition(basePosition, tagList.Count);
			
			return this.calculateFriendTagFoldedPosition(basePosition, 0);
		}
		
		private Vector3 calculateFriendTagFoldedPosition (Vector3 stagePos, int index)
		{
			// The folded offset grows by 20 per index: index 0 gives +90, index 2 gives +130 above
			// the stage.
			float distance = -20.0f * index;
			
			return (stagePos + new Vector3(0, 90.0f - distance, 0));
		}
		
		private Vector3 calculateFriendTagUnfoldedPosition (Vector3 stagePos, int index)
		{
			// The unfolded spacing is 72 per index, so index 1 sits at +162 instead of the folded
			// +110.
			float distance = -72.0f * index;
			
			return (stagePos + new Vector3(0, 90.0f - distance, 0));
		}
		#endregion
		
		#region Friend Tag Callback Methods
		// 스테이지 버튼 클릭
		public void OnStageButtonClicked ()
		{
			foldCurrentUnfoldedFriendTag();

			// Open friend tags are folded on every tap, even while clicks are disabled.
			if (!ButtonClickAvailable)
				return;

			var button = OUIButton.current;
			var btnLabel = button.GetComponentInChildren<UILabel>();
			int stageNo = 0;
			if (btnLabel != null)
			{
				// The stage number comes from the button label and is shifted to a zero-based
				// stage index; a label that is not an integer makes int.Parse throw.
				stageNo = int.Parse(btnLabel.text);
			}

			WorldmapWindow.ShowStageInfoWindow(stageNo - 1);
		}
		
		// 열쇠 버튼 클릭
		public void OnLockButtonClicked ()
		{
			foldCurrentUnfoldedFriendTag();

			if (!ButtonClickAvailable)
				return;

			var button = OUIButton.current;
			var idStore = button.gameObject.GetComponent<StageIDStore>();
			if (null == idStore)
				return;

			WorldmapWindow.ShowUnlockWindow(idStore.IDData);
		}
		// 유저인덱스 단추 클릭
		public void OnFriendTagClicked ()
		{
			var stageId = OUIButton.current.GetComponent<FriendTag>().StageID;

			// 버튼 클릭 가능여부 확인
			if (!this.processTagUnFoldAndIsClickable(stageId))
				return;

			var friendID = OUIButton.current.GetComponent<FriendTag>().FriendID;
			WindowManager.Instance.Open<FriendProfileWindow>(friendID);
		}

		public void OnPlayerTagClicked ()
		{
			// 버튼 클릭 가능여부 확인
			if (!this.processTagUnFoldAndIsClickable(this.getCurrentStageID()))
				return;

			Debug.Log("TODO: Open Player Popup");
		}

		private void foldCurrentUnfoldedFriendTag ()
		{
			if (this.unfoldedFriendTagStageID == -1)
				return;

			if (null == stageFriendTagMap)
				return;

			List<GameObject> tagList = null;
			if (stageFriendTagMap.TryGetValue(this.unfoldedFriendTagStageID, out tagList))
			{
				var stageBasePos = this.FindStagePosition(this.unfoldedFriendTagStageID);

				int index = 0;
				foreach (var tag in tagList)
				{
					HOTween.To(tag.transform,
						0.3f,
						new TweenParms().
						Prop("localPosition",
						     this.calculateFriendTagFoldedPosition(stageBasePos, index)
						)
						.Ease(EaseType.EaseOutBack)
					);
					++index;
				}
			}

			this.unfoldedFriendTagStageID = -1;
		}

		private int getFriendTagCount (int stageID)
		{
			List<GameObject> tagList = null;
			if (this.stageFriendTagMap.TryGetValue(stageID, out tagList))
				return tagList.Count;

			return 0;
		}

		private bool isCanUnfoldFriendTag (int stageID)
		{
			List<GameObject> tagList = null;
			if (!this.stageFriendTagMap.TryGetValue(stageID, out tagList))
				return false;

			if (tagList.Count <= 1)
				return false;

			return true;
		}

		/// <summary>
		/// Unfold FriendTag in stage (there are few tags around stage into unfold (collision))
		/// </summary>
		/// <param name="stageID">Stage I.</param>
		private void unfoldFriendTag (int stageID)
		{
			if (this.unfoldedFriendTagStageID != -1)
			{
				if (this.unfoldedFriendTagStageID == stageID)
					return;

				this.foldCurrentUnfoldedFriendTag();
			}

			if (!this.isCanUnfoldFriendTag(stageID))
				return;

			// After the fold above, unfoldedFriendTagStageID is -1 or a different stage, so this
			// check only matters if that invariant changes.
			if (this.unfoldedFriendTagStageID == stageID)
				return;

			// unfold
			List<GameObject> tagList = null;
			if (this.stageFriendTagMap.TryGetValue(stageID, out tagList))
			{
				this.unfoldedFriendTagStageID = stageID;
				var stageBasePos = this.FindStagePosition(stageID);

				int index = 0;
				foreach (var tag in tagList)
				{
					HOTween.To(tag.transform,
					           0.3f,
					           new TweenParms().
					           Prop("localPosition",
					     	this.calculateFriendTagUnfoldedPosition(stageBasePos, index)
					)
					           .Ease(EaseType.EaseOutBack)
					);
					
					++index;
				}
			}
		}

		private bool processTagUnFoldAndIsClickable (int stageID)
		{
			// 버튼 클릭 가능하지 않는 경우에는 봉인
			if (!this.ButtonClickAvailable)
			{
				this.foldCurrentUnfoldedFriendTag();
				return false;
			}

			if ((this.unfoldedFriendTagStageID != -1) && (stageID != this.unfoldedFriendTagStageID))
			{
				this.foldCurrentUnfoldedFriendTag();
			}

			// A stage with exactly one tag opens at once; with several tags the first tap only
			// spreads them out and a second tap on the unfolded stage goes through.
			if ((this.unfoldedFriendTagStageID == stageID) || (this.getFriendTagCount(stageID) == 1))
			{
				return true;
			}

			this.unfoldFriendTag(stageID);

			return false;
		}
		#endregion
	}
}
