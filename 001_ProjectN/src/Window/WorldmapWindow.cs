/*
 * Sets up and drives the world map screen. On Start it scales itself to the screen width, loads
 * the map data and passes it to the attached WorldmapScroll, builds the backgrounds and jumps the
 * view to the player's current stage. The static popups open either the stage-info window or the
 * unlock window. Starting a game from the stage-info window stores lastPlayedStageID here, and the
 * Next and Retry buttons read it back. Most of the remaining members forward to WorldmapScroll,
 * and only when one is attached.
 */
using static ProjectN.Consts;
using ProjectN.Game;
using ProjectN.State;
using ProjectN.State.SubState;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectN.Window
{
	public class WorldmapWindow : Window
	{
		private WorldmapData _worldmapData;

		private Transform transf;
        [HideInInspector]
        public int lastPlayedStageID = -1;
		
		public WorldmapScroll WorldmapScroll;

        /// <summary>
        /// The setter sends the data through WorldmapScroll to its object layer. Start assigns it
        /// before calling WorldmapScroll.Init, so the layer already holds the data when
        /// objectLayer.Init runs.
        /// </summary>
        private WorldmapData worldmapData
        {
            get {return _worldmapData; }
            set {
                _worldmapData = value;
                if( this.WorldmapScroll != null) {
                    this.WorldmapScroll.SetWorldmapData(value);
                }
            }
        }

        /// <summary>
        /// With no WorldmapScroll attached this reads false and ignores writes; otherwise it passes
        /// through to the scroll, which passes it on to its object layer.
        /// </summary>
        public bool ButtonClickAvailable
        {
            get {
                return (this.WorldmapScroll != null) ? this.WorldmapScroll.ButtonClickAvailable : false;
            }

            set {
                if (this.WorldmapScroll != null)
                    this.WorldmapScroll.ButtonClickAvailable = value;
            }
        }


		private void Start()
		{
			transf = transform;
			// initScale uses transf, so it must follow the assignment above.
			initScale();
			worldmapData = WorldmapDataProvider.GetWorldmapData();
			this.WorldmapScroll.Init(worldmapData.BackgroundImages);
			setScrollToUserPos();
		}

        public void Refresh() {
            if (this.WorldmapScroll != null) {
                this.WorldmapScroll.Refresh();
            }
        }

        public override void Show(params object[] args) {
            if (this.WorldmapScroll != null)
                this.WorldmapScroll.OnShow();
            OOO.PlayBGM(SoundType.bgm_lobby);
        }

        public override void Close() {
            OUtil.OpenQuitPopup();  
        }

		public void initScale()
		{
			// Scales evenly against a 640-unit reference width: a 720-wide window gives 1.125 on
			// all three axes.
			var scale = WindowSize.Width / 640f;
            transf.localScale = new Vector3(scale, scale, scale);
		}

		void setScrollToUserPos()
		{
			int userStageID = getCurrentStageID();
			WorldmapData.MapPoint userPoint;
			// Single throws when no stage point matches the current stage ID, or when more than
			// one does; in both cases the view stays where it is.
			try {
				userPoint = this.worldmapData.MapPoints
				            .Where(point => point.type == WorldmapData.MapPoint.Type.Stage && point.data == userStageID)
				            .Single();
			} catch (Exception) {
				//스테이지 데이터와 맵 데이터를 검색해서 일치하는 좌표가 없는 경우 그냥 넘어감
				return;
			}
			int userPosY = userPoint.pos.y;
			if (this.WorldmapScroll != null)
				this.WorldmapScroll.SetScrollToYPos(userPosY);//스크롤 윈도우 뷰 포즈 이동
		}
		
		public void MoveScrollToUserPos()
		{
			// When the stage has no single map point, FindStagePosition returns a zero vector, and
			// MoveScrollToYPos then springs the view to its lowest position.
			Vector3 userPos = FindStagePosition(getCurrentStageID());
			if(this.WorldmapScroll != null)
				this.WorldmapScroll.MoveScrollToYPos(userPos.y);
		}
		
		private void Update()
		{
		}

        float frac(float val) {
            return val - Mathf.Floor(val);
        }

		public void ProcessNextButton()
		{
            // lastPlayedStageID stays -1 until a game is started from the stage popup. The
            // returned point may be a stage or a lock, and each kind opens its own popup.
            var nextPoint = worldmapData.FindNextPointByIDData(lastPlayedStageID, WorldmapData.MapPoint.Type.Stage);
            if (nextPoint == null ) return;
            
            if (nextPoint.type == WorldmapData.MapPoint.Type.Stage) {
                ShowStageInfoWindow(nextPoint.data);
            } else if (nextPoint.type == WorldmapData.MapPoint.Type.Lock) {
                ShowUnlockWindow(nextPoint.data);
            }
		}
		
        public void ProcessRetryButton() {
            ShowStageInfoWindow(lastPlayedStageID);
        }

		public static void ShowStageInfoWindow(int stageID)
		{
			StageData data = StageDataProvider.Get(stageID);
			List<int> boostUnlockLevels = StageDataProvider.BoostUnlockLevels();
			// 스테이지 정보 팝업 Open
			var window = WindowManager.Instance.OpenImmediate<StageInfoWindow>();
			// Both flags are fixed when the popup opens, not when the game starts. With
			// CurrentStage 5, stage 4 counts as cleared and stage 5 does not; with LastSeenStage
			// 5, stage 6 counts as first.
			bool isFirst = stageID > SessionManager.Session.UserState.Episode.LastSeenStage;	//처음 만나는 스테이지인지
			bool isCleared = stageID < SessionManager.Session.UserState.Episode.CurrentStage;	//이미 클리어한 스테이지인지

			window.Setup (data,stageID);
			window.onStart = ((boostTypes)=>{//팝업 창에서 게임 시작 버튼 누르면 호출되는 액션
				// Stored on the world map window so that Next and Retry know the last stage
				// played. The completion callback ignores the result and always transitions back
				// to the world map.
				WindowManager.Instance.Get<WorldmapWindow>().lastPlayedStageID = stageID;
				WindowManager.Instance.OpenImmediate<GameWindow>();
				StageController.Instance.BeginGame<StageNormalBrain>(data, stageID, boostTypes, boostUnlockLevels, isFirst, isCleared, (result) =>
				                                                     {
					WindowManager.Instance.OpenTransition<WorldmapWindow>();
				});
			});
		}

		public static void ShowUnlockWindow(int lockID)
        {
            EpisodeState episode = SessionManager.Session.UserState.Episode;


            // Checks both indexes used below. lockID is only bounds-checked here and is then
            // passed on to OpenUnlock.
            if ( episode.UnlockCondition.Length  <= lockID || episode.UnlockCondition.Length <= episode.LastUnlockIndex ) {
                return;
            }

            // The popup opens only when the threshold at LastUnlockIndex is the stage after
            // CurrentStage and CurrentStage is cleared. Example: UnlockCondition[2] = 11,
            // LastUnlockIndex 2, CurrentStage 10 cleared.
            bool isCondition = episode.UnlockCondition[ episode.LastUnlockIndex ] == episode.CurrentStage + 1 && episode.IsClearedStage( episode.CurrentStage );

            if ( !isCondition )
                return;

            WindowManager.Instance.OpenUnlock( lockID );
		}



		private static int getCurrentStageID()
		{
			return SessionManager.Session.UserState.Episode.CurrentStage;
		}
		
		/// <summary>
		/// Uses the same lookup as setScrollToUserPos, but returns default(Vector3) instead of
		/// leaving early, so callers always receive a position and z is always 0.
		/// </summary>
		private Vector3 FindStagePosition(int stageID)
		{
			try{
				var point = this.worldmapData.MapPoints
					.Where(p => p.type == WorldmapData.MapPoint.Type.Stage && p.data == stageID)
						.Single();
				return new Vector3(point.pos.x, point.pos.y);
			}
			catch(Exception){
				//스테이지 데이터와 맵 데이터를 검색해서 일치하는 좌표가 없는 경우 그냥 넘어감
				return default(Vector3);
			}
		}

        /// <summary>
        /// This method and RefreshUserObjects do nothing until a WorldmapScroll is attached.
        /// </summary>
        public void RefreshStageLockEnabledState() {
            if (this.WorldmapScroll != null) {
                this.WorldmapScroll.RefreshStageLockEnabledState();
            }
        }

        public void RefreshUserObjects() {
            if (this.WorldmapScroll != null) {
                this.WorldmapScroll.RefreshUserObjects();
            }
        }
	}

}
