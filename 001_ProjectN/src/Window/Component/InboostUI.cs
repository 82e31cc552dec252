/*
 * Shows the in-game boost slots and runs the flow for picking and using a boost during a stage.
 * Init binds each slot to a boost data entry by index when it is enabled, then starts a loop that
 * repaints the slots from the session's boost state once a second. OnBoostSelect remembers the
 * pressed slot in CurBoost. If the boost is free or owned, it slides the summary panel in and
 * hands OnBoostUse to StageLogic.InitBoost; otherwise it opens the shop. OnBoostUse re-checks the
 * boost and, once StageLogic accepts it, consumes it and closes the panel. OnBoostClose reverses
 * the slide and clears CurBoost.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using ProjectN.Game;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.State.SubState;

namespace ProjectN.Window.Component
{
	public class InboostUI : MonoBehaviour  
	{
		public InboostItem[]	inGameBoostUI;
		public Transform	BoostSummary;
		public Transform	BoostBox;
		public OUILabel		BoostContent;
		public UISprite		BoostIcon;

		/// <summary>
		/// Set by OnBoostSelect and read by OnBoostUse. Null means no boost is being chosen.
		/// </summary>
		[HideInInspector]
		public	InboostItem CurBoost;


		public	void	Init(List<bool> boostEnables)
		{
			var	infos	= BoostData.Instance.GetInBoosts();
			// Only indexes present in both lists can be bound. For example, 5 infos and 3 flags
			// give cnt 3, so slots 3 and up get Bind(null).
			var	cnt		= Mathf.Min(infos.Count, boostEnables.Count);

			for(int i = 0; i < inGameBoostUI.Length; i++)
			{
				if(i < cnt && boostEnables[i])
				{
					inGameBoostUI[i].Bind(infos[i]);
				}
				else
				{
					inGameBoostUI[i].Bind(null);
				}
			}

			StartCoroutine(UpdateBoost());
		}


		public	Vector3	GetBoostPosition(int index)
		{
			// An index outside the slot array yields Vector3.zero.
			if(index >= 0 && index < inGameBoostUI.Length)
			{
				return	inGameBoostUI[index].transform.position;
			}

			return	Vector3.zero;
		}

		public	Vector3	GetBoostOK()
		{
			return	Vector3.zero;
		}




		protected	void	RefreshBoostUI()
		{
			var	state	= SessionManager.Session.UserState.Boost;

			foreach(var item in inGameBoostUI)
			{
				// Slots whose type is NONE are skipped.
				if(item.type != Consts.ITEM_TYPE.NONE)
				{
					item.Refresh(state);
				}
			}
		}



		IEnumerator UpdateBoost()
		{
			while(true)
			{
				RefreshBoostUI();

				yield return new WaitForSeconds(1.0f);
			}
		}

		public	void	OnBoostSelect()
		{
			var	stage	= StageController.Instance.State;

			if(!stage.IsPlaying)
			{
				return;
			}

			// The assignment happens before the null check, so a button without an InboostItem
			// leaves CurBoost null.
			var	target	= CurBoost = OUIButton.current.GetComponent<InboostItem>();

			if(target == null)
			{
				return;
			}

			var type			= target.type;
			var state			= SessionManager.Session.UserState.Boost;
			var info			= target.info;
			if(info == null) return;

			var cooltime	= state.GetCooltimeSeconds(type);
			var has			= state.GetCount(type);

			// The boost is usable with a zero cooldown or at least one owned. For example,
			// cooltime 30 with 0 owned goes to the shop.
			if(cooltime == 0 || has >= 1)
			{
				HOTween.To(BoostSummary, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero));
				// The summary moves to the origin and the box drops to y -160. OnBoostClose swaps
				// these two positions back.
				HOTween.To(BoostBox, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0,-160,0)));

				var	logic	= GameObject.FindObjectOfType<StageLogic>();
				if(logic != null)
				{
					logic.InitBoost(type, OnBoostUse);
				}

				OOO.Set(BoostContent, info.comment);
				OOO.Set(BoostIcon, info.image);
			}
			else
			{
				// RefreshBoostUI is passed so the slots can repaint after a purchase.
				WindowManager.Instance.OpenBoostShop(type, RefreshBoostUI);
			}
		}

		public	void	OnBoostUse()
		{
			var	stage	= StageController.Instance.State;

			if(!stage.IsPlaying)
			{
				return;
			}

			var	target	= CurBoost;

			if(target == null)
			{
				return;
			}

			var type			= target.type;
			var state			= SessionManager.Session.UserState.Boost;
			var cooltime	= state.GetCooltimeSeconds(type);
			var has			= state.GetCount(type);

			// The check is repeated because the count or cooldown may have changed since
			// selection.
			if(cooltime == 0 || has >= 1)
			{
				var	logic	= GameObject.FindObjectOfType<StageLogic>();
				// The order is: TryBoost must succeed, then RunBoost, then the use is recorded,
				// then the slots repaint, then the panel closes.
				if(logic != null && logic.TryBoost())
				{
					logic.RunBoost();
					LogicHelper.UseBoost(stage, type);
					RefreshBoostUI();

					OnBoostClose();
				}
			}
		}

		public	void	OnBoostClose()
		{
			HOTween.To(BoostSummary, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0,-160,0)));
			HOTween.To(BoostBox, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero));

			var	logic	= GameObject.FindObjectOfType<StageLogic>();
			if(logic != null)
			{
				logic.EndBoost();
			}

			// A later OnBoostUse returns early until another slot is selected.
			CurBoost = null;
		}
	}
}
