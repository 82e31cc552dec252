/*
 * Holds one player's saved state: currencies, hearts, messages, episode progress, boosts, counters
 * and server-side records. Item changes go through TryConsumeItem, ConsumeItem and RewardItem,
 * which dispatch on item type either to the heart, coin and cash fields here or to the Boost
 * sub-state. Hearts refill over time: _updateHeart turns whole refill intervals elapsed since
 * HeartModifiedTime into hearts, up to MaxHeart. The heart spend check and the refill timer
 * methods call it first. OnHeartChanged then schedules or removes a self push message for when
 * hearts are full.
 */
using System;
using System.Collections.Generic;
using ProjectN.Helper;
using LanneRo;
using LanneRo.Convert;

namespace ProjectN.State
{
	using SubState;
	using SubState.Data;
	using Attribute;

	public class UserState
	{
		/// <summary>
		/// Create sets this to true; otherwise it starts false.
		/// </summary>
		public bool IsCreated = false;
		public SocialInfo SocialInfo {
			get;
			set;
		}

		[ServerOnly]
		public List<string> Friends
		{
			get;
			set;
		}

		[ServerOnly]
		public List<string> ActualFriends
		{
			get;
			set;
		}

		// 차단 처리 시스템: 2016-07-15
		public bool MessageBlocked { get; set; }

		public int CreateAt { get; set; }
		public uint DataHash { get; set; }
		/// <summary>
		/// Balances have protected setters, so outside code changes them through ConsumeItem and
		/// RewardItem.
		/// </summary>
		[JsonDefaultValue( 5 )]
		public int Heart { get; protected set; }
		[JsonDefaultValue( 5 )]
		public int MaxHeart { get; protected set; }
		/// <summary>
		/// 최종 하트 갱신 시간
		/// </summary>
		public int HeartModifiedTime { get; protected set; }
		[JsonDefaultValue( 5500 )]
		public int Coin { get; protected set; }
		[JsonDefaultValue( 10 )]
		public int Cash { get; protected set; }

		public int LastMessageId { get; set; }
		public int InviteCount { get; set; }

		//광고 동의 날짜
		[JsonDefaultValue( -1 )]
		public int AgreementTime {
			get;
			set;
		}

		public Dictionary<int, Request> Messages
		{
			get;
			set;
		}

		public SubState.EpisodeState Episode
		{
			get;
			set;
		}



		public DailyRewardState DailyReward
		{
			get;
			set;
		}

		public BoostState Boost
		{
			get;
			set;
		}

		public Dictionary<string, int> FriendshipPoint
		{
			get;
			set;
		}

		public int LastActionId { get; set; }
		[ServerOnly]
		public List<ActionExecuteResult> SaveActionResults { get; set; }

		[ServerOnly]
		public int Hop { get; set; }

		[ServerOnly]
		public Dictionary<string, string> PaymentReceipt { get; set; }

		[ServerOnly]
		public PushTokenInfo PushToken { get; set; }

		[ServerOnly]
		public List<string> CouponHistory { get; set; }

		public Counter Counter { get; set; }

		[JsonIgnore]
		public Consts.OS OSType
		{
			// Reads through PushToken, so it throws a NullReferenceException while PushToken is
			// null.
			get { return PushToken.OSType; }
		}

		public Consts.Language Language { get; set; }

		public static UserState Create()
		{
			var newUserState = JsonConverter.ToObject<UserState>( "{}" );
			newUserState.CreateAt = Timestamp.ToTimestamp();
			newUserState.IsCreated = true;

			// "{}" leaves the sub-states null; a new player starts with them empty.
			newUserState.Messages = new Dictionary<int, Request>();
			// EpisodeState's score, star and UnlockHelped accessors use these maps without null
			// checks, so they are seeded empty here.
			newUserState.Episode = JsonConverter.ToObject<EpisodeState>( "{\"UnlockHelped\":{},\"score\":{},\"star\":{}}" );
			newUserState.DailyReward = new DailyRewardState { RewardPaymentDates = new List<int>() };
			newUserState.Boost = new BoostState();
			newUserState.Boost.Init();
			newUserState.FriendshipPoint = new Dictionary<string, int>();
			newUserState.Counter = new Counter { CounterData = new Dictionary<string, int>() };

			return newUserState;
		}

		public void DoMigration()
		{
		}

		/// <summary>
		/// Applies the time-based heart refill up to the given time.
		/// </summary>
		public void Update( int time )
		{
			_updateHeart( time );
		}

		public void AddRequest( Request request )
		{
			// Ids start at 1 on a fresh state and wrap to 0 before int.MaxValue is used.
			// Dictionary.Add throws if the wrapped id is still a key in Messages.
			LastMessageId += 1;
			if ( LastMessageId == int.MaxValue )
				LastMessageId = 0;

			Messages.Add( LastMessageId, request );
		}


		/// <summary>
		/// Checks affordability without deducting, except that a heart check first applies any
		/// pending time refill to Heart and HeartModifiedTime. NONE and CONTINUE give false, and an
		/// item type not listed throws.
		/// </summary>
		public bool TryConsumeItem( Consts.ITEM_TYPE item, int value, int actionTime = -1 )
		{
			// -1 stands for the current timestamp.
			if ( actionTime == -1 )
				actionTime = Timestamp.ToTimestamp();

			bool isSucceed = false;
			
			switch ( item )
			{
				case Consts.ITEM_TYPE.NONE:
				case Consts.ITEM_TYPE.CONTINUE:
					break;
				case Consts.ITEM_TYPE.HEART:
					{
						_updateHeart( actionTime );
						isSucceed = Heart >= value;
					}
					break;
				case Consts.ITEM_TYPE.COIN:
					isSucceed = Coin >= value;
					break;
				case Consts.ITEM_TYPE.CASH:
					isSucceed = Cash >= value;
					break;
				case Consts.ITEM_TYPE.BOOST1:
				case Consts.ITEM_TYPE.BOOST2:
				case Consts.ITEM_TYPE.BOOST3:
				case Consts.ITEM_TYPE.INBOOST1:
				case Consts.ITEM_TYPE.INBOOST2:
				case Consts.ITEM_TYPE.INBOOST3:
				case Consts.ITEM_TYPE.INBOOST4:
				case Consts.ITEM_TYPE.INBOOST5:
					isSucceed = Boost.TryConsumeItem( item, value );
					break;
				default:
					throw new Exception( "unknown item type" );
			}

			return isSucceed;
		}

		public bool ConsumeItem( Consts.ITEM_TYPE item, int value, int actionTime = -1 )
		{
			if ( actionTime == -1 )
				actionTime = Timestamp.ToTimestamp();

			// Deduction happens only after this same check passes, so a failed call leaves
			// balances unchanged apart from the heart refill.
			var isSucceed = TryConsumeItem( item, value, actionTime );
			if ( !isSucceed )
				return false;

			switch ( item )
			{
				case Consts.ITEM_TYPE.NONE:
				case Consts.ITEM_TYPE.CONTINUE:
					break;
				case Consts.ITEM_TYPE.HEART:
					{
						// While actionTime is at most CreateAt plus Consts.HH and
						// EnableFreeHeartEvent holds, hearts are spent for free and the call still
						// returns true.
						bool leastThanOneHourFromSignIn = CreateAt + Consts.HH >= actionTime;
						if (leastThanOneHourFromSignIn && EnableFreeHeartEvent)
						{
							return true;
						}

						// At full hearts _updateHeart does not move HeartModifiedTime, so the
						// stamp may be old. Resetting it to the spend time starts the refill clock
						// now instead of granting hearts for time spent full.
						if ( Heart >= MaxHeart )
							HeartModifiedTime = actionTime;
						Heart -= value;
						OnHeartChanged();
						break;
					}
				case Consts.ITEM_TYPE.COIN:
					Coin -= value;
					break;
				case Consts.ITEM_TYPE.CASH:
					Cash -= value;
					break;
				case Consts.ITEM_TYPE.BOOST1:
				case Consts.ITEM_TYPE.BOOST2:
				case Consts.ITEM_TYPE.BOOST3:
				case Consts.ITEM_TYPE.INBOOST1:
				case Consts.ITEM_TYPE.INBOOST2:
				case Consts.ITEM_TYPE.INBOOST3:
				case Consts.ITEM_TYPE.INBOOST4:
				case Consts.ITEM_TYPE.INBOOST5:
					Boost.ConsumeItem( item, value );
					break;
				default:
					throw new Exception( "unknown item type" );
			}
			return true;
		}

		public void RewardItem( Consts.ITEM_TYPE item, int value )
		{
			switch ( item )
			{
				case Consts.ITEM_TYPE.NONE:
				case Consts.ITEM_TYPE.CONTINUE:
					break;
				case Consts.ITEM_TYPE.HEART:
					// Adds with no cap, so Heart can exceed MaxHeart.
					Heart += value;
					// Only landing exactly on MaxHeart stamps the time. Going past it leaves
					// HeartModifiedTime as it was, and ConsumeItem resets it on the next spend
					// from full.
					if ( Heart == MaxHeart )
						HeartModifiedTime = Timestamp.ToTimestamp();
					OnHeartChanged();
					break;
				case Consts.ITEM_TYPE.COIN:
					Coin += value;
					break;
				case Consts.ITEM_TYPE.CASH:
					Cash += value;
					break;
				case Consts.ITEM_TYPE.BOOST1:
				case Consts.ITEM_TYPE.BOOST2:
				case Consts.ITEM_TYPE.BOOST3:
				case Consts.ITEM_TYPE.INBOOST1:
				case Consts.ITEM_TYPE.INBOOST2:
				case Consts.ITEM_TYPE.INBOOST3:
				case Consts.ITEM_TYPE.INBOOST4:
				case Consts.ITEM_TYPE.INBOOST5:
					Boost.RewardItem( item, value );
					break;
				case Consts.ITEM_TYPE.PACKAGE1:
				case Consts.ITEM_TYPE.PACKAGE2:
				case Consts.ITEM_TYPE.PACKAGE3:
					{
						// A package missing from GiftItems grants nothing. A listed one adds its
						// heart, cash and coin amounts straight to the balances.
						if ( GameData.Shop.Instance.GiftItems.ContainsKey( item ) )
						{
							var data = GameData.Shop.Instance.GiftItems[item];
							Heart += data.Heart;
							Cash += data.Cash;
							Coin += data.Coin;
						}
					}
					break;
				default:
					throw new Exception( "unknown item type" );
			}
		}

		protected void _updateHeart( int time )
		{
			if ( Heart < MaxHeart )
			{
				// A time earlier than the last refill stamp changes nothing.
				if ( HeartModifiedTime > time )
				{
					// 클라이언트 시계가 미쳤어
					return;
				}

				// Worked case with interval R: Heart 2 of 5 and a time 2.5R past the stamp give 2
				// refills, so Heart becomes 4 and the stamp moves 2R, keeping the half interval of
				// progress.
				int refillCount = (time - HeartModifiedTime) / Consts.HeartRefillInterval;
				if ( refillCount == 0 )
					return;

				var oldHeart = Heart;
				Heart += refillCount;
				if ( Heart > MaxHeart )
					Heart = MaxHeart;
				// Recounts the refills actually applied after clamping, e.g. 3 earned at Heart 4
				// of 5 becomes 1, so the stamp advances one interval only.
				refillCount = Heart - oldHeart;
				HeartModifiedTime += (refillCount * Consts.HeartRefillInterval);
			}
		}

		// HeartModifiedTime이 최근이 아니면 업데이트해서 계산
		public int CalculateNextHeartRefill( int time = -1 )
		{
			if ( time == -1 )
				time = Timestamp.ToTimestamp();

            // A full player returns before _updateHeart runs, so HeartModifiedTime is not touched
            // here.
            if ( Heart >= MaxHeart )
                return 0;

			_updateHeart( time );
			// Seconds until the next heart, e.g. clock 100 s old gives 1700; 0 once the update fills the hearts.
			return Heart >= MaxHeart ? 0 : (HeartModifiedTime + Consts.HeartRefillInterval) - time;
		}

		public int CalculateHeartFullRefill( int time = -1 )
		{
			if ( time == -1 )
				time = Timestamp.ToTimestamp();
			if ( Heart >= MaxHeart )
				return 0;

			_updateHeart( time );
			// Next heart plus 1800 s per remaining missing heart; e.g. Heart 2 of 5 with 1700 s
			// left gives 1700 + 2*1800 = 5300; 0 once the update fills the hearts.
			return Heart >= MaxHeart ? 0 : (HeartModifiedTime + Consts.HeartRefillInterval) - time + ((MaxHeart - (Heart+1)) * Consts.HeartRefillInterval);
		}

		/// <summary>
		/// Schedules the full-hearts push from the current timestamp, not the action time. Hearts
		/// at or above MaxHeart cancel the pending "HEART" push instead.
		/// </summary>
		protected void OnHeartChanged()
		{
			if ( Heart < MaxHeart )
			{
				int fullRefillTime = CalculateHeartFullRefill();
				if ( fullRefillTime > 0 )
				{
					if ( Language == Consts.Language.Korean )
						Domain.MessageBroker.SelfPushMessage( SocialInfo, PushToken, "HEART", "퍼즐 달콤", "하트가 꽉 찼어요! 달콤한 퍼즐의 세계로 어서 돌아오세요.", 0, 0, fullRefillTime );
					else
						Domain.MessageBroker.SelfPushMessage( SocialInfo, PushToken, "HEART", "Dessert Saga", "Lives full! Come back to Desserts Saga! We are waiting for you!", 0, 0, fullRefillTime );
				}
			}
			else{
				Domain.MessageBroker.RemoveSelfPushMessage( SocialInfo, PushToken, "HEART" );
			}
		}

		/// <summary>
		/// UID에서 홀수/짝수를 판단하여 이벤트를 실시합니다.
		/// </summary>
		/// <returns><c>true</c>, if event was enabled, <c>false</c> otherwise.</returns>
		public bool EnableFreeHeartEvent
		{
			get
			{
				// The parity of SocialInfo's hash code decides eligibility. A negative odd hash
				// gives -1 from %, so it also counts as odd, and a null SocialInfo gives false.
				return ((SocialInfo != null) && (SocialInfo.GetHashCode() % 2 == 0));
			}
		}
	}
}
