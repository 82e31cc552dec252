/*
 * Shows the player's mail in two tabs, messages and gifts, from a snapshot of the session's
 * messages taken when the window opens. Show copies and sorts that snapshot, picks the starting
 * tab, and draws the tabs and the list. It then records the newest message time in PlayerPrefs so
 * the HUD badge turns off. The tab buttons change msgType and redraw from the same snapshot, so
 * mail that arrives while the window is open shows only on the next Show.
 */
using static ProjectN.Consts;
using Galnovik;
using ProjectN;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.State;
using ProjectN.State.SubState.Data;
using ProjectN.Window.Component;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectN.Window
{
    public class MailboxWindow : Window
    {
        public ShopTabUI messageTab;
        public ShopTabUI giftTab;

		public OUILabel MailComment;
		public ScrollList MailList;
	
		protected List<global::ProjectN.State.SubState.Data.Request> cachedMailData;
		protected List<global::ProjectN.State.SubState.Data.Request> mailData;
		
		protected InternalMsgType msgType;
	
        public MailboxWindow()
        {
        }
		
		public enum InternalMsgType
		{
		    Message,
		    Gift,
		}

        public override void Show(params object[] args)
        {
            base.Show();
			
			// The order matters: the snapshot must exist before the tab choice and the list,
			// because both filter it.
			CopyMailData();
			SelectActiveMsgTab();
			
			UpdateAll();
			
			UpdateLastOpenedMailboxItemUID();
        }
		
		void CopyMailData()
		{
			// 레퍼런스를 복사해서 쓸경우, 데이터 변하면서 오동작한다. (클릭하자마자 우편목록 갱신된다)
			this.cachedMailData = SessionManager.Session.UserState.Messages.Values.OrderByDescending(m=>m.At).ToList();
		}
		
		void SelectActiveMsgTab()
		{
			int msgCount = filterMsgData(InternalMsgType.Message).Count;
			int giftCount = filterMsgData(InternalMsgType.Gift).Count;
			
			// Gifts open first only when there are no messages and at least one gift; e.g. 0
			// messages and 3 gifts opens Gift, while 0 and 0 opens Message.
			if(msgCount == 0 && giftCount > 0) this.msgType = InternalMsgType.Gift;
			else					this.msgType = InternalMsgType.Message;
		}
		
		void UpdateLastOpenedMailboxItemUID()
		{
			var lastMsgTime = LogicHelper.GetLastMessageTime_s();
			// -1 means there is no message, so nothing is written and the stored time stays as it
			// was.
			if(lastMsgTime != -1) {
    			// HUDWindow.RefreshMailBoxNewIcon reads this same key to decide whether to show
    			// its badge.
    			PlayerPrefs.SetInt("ghaldfjaefij123", lastMsgTime);
			}
		}

        //*================================================================================
        protected void UpdateAll()
        {
			UpdateTabs();
            UpdateMailList();
        }

		//*================================================================================
		protected void UpdateTabs()
		{
			if(messageTab != null) messageTab.SetTab(msgType == InternalMsgType.Message);
			if(giftTab != null) giftTab.SetTab(msgType == InternalMsgType.Gift);
		}

        //*================================================================================
        protected void UpdateMailList()
        {
			// mailData is a field because the item callback reads it by index whenever the list
			// draws an item.
			mailData = filterMsgData(this.msgType);
	
			MailList.Init(mailData.Count,(item, index) => {
                var mail = item as MailBoxItem;
                if (mail)
                    mail.Setup(this.mailData[index], this.msgType);
            });
			
			// 메일이 없는 경우 '빈 상자' UI 노출
			if(mailData.Count == 0)
			{
				OOO.Active(MailComment, true);
				OOO.Set(MailComment, msgType == InternalMsgType.Message ? "우편함 메시지 없을 때" : "우편함 선물 없을 때");
			}
			else
			{
				OOO.Active(MailComment, false);
			}

		}
		
        //*================================================================================
		protected List<ProjectN.State.SubState.Data.Request> filterMsgData(InternalMsgType msgType)
		{
			// Every message falls into exactly one tab: GIFT and GIFT_REQUEST go to Gift, and every other
			// type goes to Message.
			return this.cachedMailData.Where(m =>
			{
				if(msgType == InternalMsgType.Message)
				{
					return m.MessageType != MESSAGE_TYPE.GIFT
						&& m.MessageType != MESSAGE_TYPE.GIFT_REQUEST;
				}
				else
				{
					return m.MessageType == MESSAGE_TYPE.GIFT
						|| m.MessageType == MESSAGE_TYPE.GIFT_REQUEST;
				}
			}).ToList();
		}

        //*================================================================================
		public void OnMessage()
		{
			// Switches tabs without re-reading the session; only the cached snapshot is filtered
			// again.
			this.msgType = InternalMsgType.Message;
			UpdateAll();
		}

        //*================================================================================
		public void OnGift()
		{
			this.msgType = InternalMsgType.Gift;
			UpdateAll();
		}
    }
}
