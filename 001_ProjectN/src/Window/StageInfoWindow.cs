/*
 * Shows the stage pre-start panel: the stage name, the goal icon, earned stars, the friend ranking
 * and a row of boost item slots. Setup fills the panel for one level, and SetupBoosts restores the
 * player's last boost choices from PlayerPrefs. TrySelectBoost either toggles a boost or sends the
 * player to the shop when none are owned. OnStart spends a heart through LogicHelper.GameStart and
 * plays a heart animation. The callback handed to that animation reports the chosen boost types
 * through onStart and closes the window. Close saves the current toggles, so the next stage window
 * starts with the same selection.
 */
namespace ProjectN.Window
{
    #region ExternalNamespaces

    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    using Galnovik;
    using ProjectN.GameData;
    using ProjectN.Game;
    using ProjectN.Helper;
    using ProjectN.Session;
    using ProjectN.Window.Component;

    using LanneRo.Convert;

    #endregion

    public class StageInfoWindow : Window
    {
        #region Variables

        /// <summary>
        /// PlayerPrefs key under which the boost toggles are stored as a JSON list of bools, one
        /// per BoostUI slot, in slot order.
        /// </summary>
        protected const string CACHED_KEY = "boost";

        public OUILabel StageName;
        public OUILabel BoostComment;
        public BoostUI[] BoostUI;
        public StarsUI Stars;
        public StageRankingUI RankingUI;

        public FlyingHeart FlyHeart;

        public UISprite infoIcon;

        /// <summary>
        /// Zero-based level index; the title shows level + 1, so level 0 is displayed as stage 1.
        /// </summary>
        protected int level;
        protected StageData data;
        #endregion

        #region Override Method

        public override void Show(params object[] args)
        {
            base.Show();
        }

        public override void Close()
        {
            // Saving here means every path that closes the window persists the boost toggles,
            // including the close after a successful start.
            SaveBoostToggle();
            base.Close();
        }

        public override void TweenFin()
        {
            // The base call plays the entry scale tweens queued by Window.Show before the stars,
            // heart and ranking begin their own work.
            base.TweenFin();

            Stars.ShowTween();
            FlyHeart.Init();
            RankingUI.BeginLoadFriendRank();
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Must run before the window is used, because SetupBoosts, OnInfo and OnStart all read
        /// data and level.
        /// </summary>
        public void Setup(StageData data, int level)
        {
            this.level = level;
            this.data = data;

            OOO.Set(StageName, L10n._("스테이지 {0}", level + 1));
            OOO.Set(BoostComment, string.Empty);
            OOO.Set(infoIcon, WindowHelper.GetGoalIcon(data.ModeType));
            OOO.Scale(infoIcon, 0.5f);

            SetupBoosts();

            int star = SessionManager.Session.UserState.Episode.GetStar(level);
            if (Stars != null)
            {
                Stars.Setup(star);
            }
            RankingUI.Init(level);
        }

        public void SetupBoosts()
        {
            List<bool> toggles = LoadBoostToggle();
            List<BoostData.BoostInfo> boosts = ProjectN.GameData.BoostData.Instance.GetBoosts();
            bool isTutorial = data.isTutorial;
            for (int i = 0; i < BoostUI.Length; i++)
				{
                if (i < boosts.Count && isTutorial == false)
                {
                    BoostUI[i].Setup(boosts[i]);
                    // A slot is selected only if a saved toggle exists for its index and the
                    // player still owns that boost. With saved [true, false] and counts 3, 3, 3,
                    // slot 0 is selected, slot 1 is not, and slot 2 is not because the list has no
                    // third entry.
                    BoostUI[i].Select = (toggles.Count > i) && (BoostUI[i].count > 0 ? toggles[i] : false);
                }
                else
                {
                    // Slots beyond the boost list, and every slot in a tutorial stage, get
                    // Setup(null), which leaves Info null so TrySelectBoost ignores them.
                    BoostUI[i].Setup(null);
                }
			}

            RefreshBoost();

            if (isTutorial)
                OOO.Set(BoostComment, "튜토리얼은 아이템 선택이 안돼요!");
            else
                OOO.Set(BoostComment, "이번 미션에 사용할 아이템을 선택해주세요!");
        }

        protected void RefreshBoost()
        {
            foreach (var ui in this.BoostUI)
            {
                ui.UpdateCount();
            }
        }

        protected void TrySelectBoost( BoostUI boostUI)
        {
            // An empty slot (Info null) cannot be selected or bought from.
            if (boostUI.Info == null)
			{
				return;
			}

            if (boostUI.count <= 0)
			{
				// With none owned, the boost shop opens. Its callback refreshes all slot counts
				// and then marks this slot selected.
				MonoSingleton<WindowManager>.Instance.OpenBoostShop(boostUI.Info.type, ()=>	{
                    RefreshBoost();
                    boostUI.Select = true;
                });
			}
			else
			{
				boostUI.Toggle();

                if (boostUI.Select)
                    OOO.Set(BoostComment, boostUI.Info.comment);
                else
                    OOO.Set(BoostComment, "이번 미션에 사용할 아이템을 선택해주세요!");
			}
        }

        #endregion


        #region Event Callbacks
        public void OnSelectBoost()
        {
            BoostUI boostUI = OUIButton.current.GetComponent<BoostUI>();

            if (boostUI != null)
            {
                TrySelectBoost(boostUI);
            }
        }

		public void OnInfo()
		{
			MonoSingleton<WindowManager>.Instance.Open<GameInfoWindow>(data);
		}

        public void OnStart()
        {
            // Ignores further taps while the heart animation is running, so a second tap cannot
            // start the game twice.
            if (FlyHeart.IsPlaying)
                return;

            if(LogicHelper.IsHeartEmpty())
			{
                MonoSingleton<WindowManager>.Instance.Open<NotEnoughGoodsWindow>(ProjectN.Consts.ITEM_TYPE.HEART);
                return;
			}

            // Collects the boost types of every selected slot in slot order; this list goes both
            // to GameStart and to onStart.
            var boostTypes = BoostUI.Where(x => x.Select).Select(x => x.Info.type).ToList();
            // The animation and the onStart callback only happen when GameStart returns true.
            if(LogicHelper.GameStart(level, boostTypes))
			{
                FlyHeart.Setup(new Vector3(-256, 550, 0), new Vector3(0, -180, 0), () =>{
                    if (onStart != null)
                        onStart(boostTypes);
                    Close();
                });
                FlyHeart.Play();
			}            
        }
        #endregion
        #region PlayerPref 
        private void SaveBoostToggle()
        {
            List<bool> boosts =
                this.BoostUI.Select(ui => ui.Select)
                .ToList();
            
            UnityEngine.PlayerPrefs.SetString(CACHED_KEY, JsonConverter.ToJSON(boosts));
        }

        private List<bool> LoadBoostToggle()
        {
            string json = PlayerPrefs.GetString(CACHED_KEY, "[]");

            try
			{
                // Any parse failure falls back to an empty list, which leaves every slot
                // unselected.
                return JsonConverter.ToObject<List<bool>>(json);
            }
            catch(System.Exception)
			{
                return new List<bool>();
            }
        }
        #endregion

        /// <summary>
        /// Receives the selected boost types from the callback given to FlyHeart.Setup in OnStart.
        /// </summary>
        public System.Action<List<ProjectN.Consts.ITEM_TYPE>> onStart;
    }
}
