/*
 * Enforces per-player limits on actions, keyed by action type plus an optional target.
 * Daily-capped and lifetime-capped types store a use count, while interval types store the time at
 * which the action is allowed again. Test, Mark and GetCounter each call CheckUpdate first, which
 * drops expired interval entries and clears daily counts once the day index advances. Test only
 * reads, while Mark records a use. CounterData and LastUpdate hold the persisted state; the
 * constructor rebuilds the type table each time.
 */
using System.Collections.Generic;
using System.Linq;
using LanneRo;
using ProjectN.State.SubState.Data;
using ProjectN.Helper;

namespace ProjectN
{
	namespace State
	{
		namespace SubState
		{
			public class Counter
			{
				public enum CounterTypes 
				{
                    INVITE_DAY = 0,
                    INVITE_FRIENDS = 10,
                    HEART_SEND_DAY = 20,
                    HEART_SEND_FRIENDS = 30,
                    PROUD_DAY = 40,
                    PROUD_FRIENDS = 45,
                    SHARE_DAY = 50,

                    REVIEW = 60,

                    UNLOCK_REQUEST_FRIENDS = 70,
                    HEART_REQUEST_FRIENDS = 80,
                    GIFT_REQUEST = 90,

                    PH_TEMP = 100,
				}

				/// <summary>
				/// Keys are CounterTag strings. Values are counts for TODAY_LIMIT and ACC_LIMIT
				/// types and an unlock timestamp for TIME_LIMIT types.
				/// </summary>
				public Dictionary<string, int> CounterData { get; set; } 
				/// <summary>
				/// Timestamp of the last CheckUpdate; its day index decides when daily counts
				/// reset.
				/// </summary>
				public int LastUpdate { get; set; }

                protected Dictionary<CounterTypes, CounterInfo> CounterTypeDict;

				public Counter()
				{
                    CounterTypeDict = new Dictionary<CounterTypes, CounterInfo>();

                    CounterTypeDict.Add(CounterTypes.INVITE_DAY, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TODAY_LIMIT, Limit = Consts.InviteDayLimit });
                    CounterTypeDict.Add(CounterTypes.INVITE_FRIENDS, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TIME_LIMIT, Limit = Consts.InviteInterval });
                    CounterTypeDict.Add(CounterTypes.HEART_SEND_DAY, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TODAY_LIMIT, Limit = Consts.HeartSendDayLimit });
                    CounterTypeDict.Add(CounterTypes.HEART_SEND_FRIENDS, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TIME_LIMIT, Limit = Consts.HeartSendInterval });
                    CounterTypeDict.Add(CounterTypes.PROUD_DAY, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TODAY_LIMIT, Limit = Consts.ProudDayLimit });
                    CounterTypeDict.Add(CounterTypes.PROUD_FRIENDS, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TIME_LIMIT, Limit = Consts.ProudInterval });
                    CounterTypeDict.Add(CounterTypes.SHARE_DAY, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TODAY_LIMIT, Limit = Consts.ShareRewardDayLimit });
                    CounterTypeDict.Add(CounterTypes.REVIEW, new CounterInfo(){ Category = CounterInfo.CounterCategorys.ACC_LIMIT, Limit = Consts.ReviewLimit });
                    CounterTypeDict.Add(CounterTypes.UNLOCK_REQUEST_FRIENDS, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TIME_LIMIT, Limit = Consts.UnlockRequestInterval });
                    CounterTypeDict.Add(CounterTypes.HEART_REQUEST_FRIENDS, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TIME_LIMIT, Limit = Consts.HeartRequestInterval });
                    CounterTypeDict.Add(CounterTypes.GIFT_REQUEST, new CounterInfo(){ Category = CounterInfo.CounterCategorys.TIME_LIMIT, Limit = Consts.GiftRequestInterval });
                    CounterTypeDict.Add(CounterTypes.PH_TEMP, new CounterInfo(){ Category = CounterInfo.CounterCategorys.ACC_LIMIT, Limit = 1 });

                    // Every enum member needs an entry here, because the indexer lookups below
                    // would otherwise throw; a member added without an entry fails at
                    // construction.
                    if(CounterTypeDict.Count != System.Enum.GetValues(typeof(CounterTypes)).Length)
                    {
                        throw new System.Exception("카운터 갯수가 일치하지 않습니다.");
                    }
				}

				private void CheckUpdate(int timestamp = -1)
				{
					// -1 means use the current clock.
					if(timestamp == -1)
						timestamp = Timestamp.ToTimestamp(true);

					// With the same timestamp as the last check nothing new can have expired, so
					// the scan is skipped.
					if(LastUpdate == timestamp)
						return;

					// Integer division by Consts.DD turns both timestamps into day indices, so two
					// times in the same span compare equal.
					int currentDay = timestamp / Consts.DD;
					int lastUpdateDay = LastUpdate / Consts.DD;

					// ToList copies the pairs so entries can be removed from CounterData inside
					// the loop.
					foreach(KeyValuePair<string, int> v in CounterData.ToList())
					{
                        // Each stored key is parsed back into a CounterTag to find its category;
                        // ACC_LIMIT entries match no case and are never cleared.
                        CounterTypes type = GetCounterTag(v.Key).Type;
                        CounterInfo counter = CounterTypeDict[type];
                        switch(counter.Category)
                        {
                            case CounterInfo.CounterCategorys.TIME_LIMIT:
                                // The stored value is the unlock time, so the entry is removed
                                // once that time is reached.
                                if(v.Value <= timestamp)
                                {
                                    CounterData.Remove(v.Key);
                                }
                                break;

                            case CounterInfo.CounterCategorys.TODAY_LIMIT:
                                // Every daily count is cleared when the day index has moved past
                                // LastUpdate's, no matter when the count was recorded.
                                if(lastUpdateDay < currentDay)
                                {
                                    CounterData.Remove(v.Key);
                                }
                                break;
                        }
					}

					LastUpdate = timestamp;
				}

				public bool Test(int timestamp, CounterTypes type, string target = null)
				{
					CheckUpdate(timestamp);

					CounterInfo initInfo = CounterTypeDict[type];
                    CounterTag tag = new CounterTag { Type = type, Target = target };
					int currentValue = 0;
					// A missing key leaves currentValue at 0, meaning no uses and no pending wait.
					CounterData.TryGetValue(tag.ToString(), out currentValue);
					if(initInfo.Category == CounterInfo.CounterCategorys.TODAY_LIMIT
						|| initInfo.Category == CounterInfo.CounterCategorys.ACC_LIMIT)
					{
						// Example: with Limit 3 and a count of 3 this returns false.
						if(currentValue >= initInfo.Limit)
							return false;

						return true;
					}
					else if(initInfo.Category == CounterInfo.CounterCategorys.TIME_LIMIT)
					{
						// Blocked while the stored unlock time has not passed.
						if(currentValue >= timestamp)
							return false;

						return true;
					}	

					return false;
				}

				public bool Mark(int timestamp, CounterTypes type, string target = null)
				{
					CheckUpdate(timestamp);

					CounterInfo initInfo = CounterTypeDict[type];
                    CounterTag tag = new CounterTag { Type = type, Target = target };
                    string key = tag.ToString();
					int currentValue = 0;
					CounterData.TryGetValue(key, out currentValue);
					if(initInfo.Category == CounterInfo.CounterCategorys.TODAY_LIMIT
						|| initInfo.Category == CounterInfo.CounterCategorys.ACC_LIMIT)
					{
						if(currentValue >= initInfo.Limit)
							return false;

						// Example: Limit 5 and count 2 store 3 and return true; at count 5 it
						// returns false and changes nothing.
						CounterData[key] = currentValue + 1;
						return true;
					}

					else if(initInfo.Category == CounterInfo.CounterCategorys.TIME_LIMIT)
					{
						if(currentValue >= timestamp)
							return false;

						// Stores the next allowed time: marked at 1000 with Limit 600 gives 1600,
						// and the action stays blocked until CheckUpdate removes the entry at
						// 1600.
						CounterData[key] = timestamp + initInfo.Limit;
						return true;
					}	

					return false;
				}

				public int GetCounter(int timestamp, CounterTypes type, string target = null)
				{
					CheckUpdate(timestamp);
					CounterInfo initInfo = CounterTypeDict[type];
                    CounterTag tag = new CounterTag { Type = type, Target = target };
					int currentValue = 0;
					CounterData.TryGetValue(tag.ToString(), out currentValue);
					// Returns the raw stored value, which is a count or an unlock timestamp
					// depending on the category.
					return currentValue;
				}

				private string MakeKey(CounterTag tag)
				{
                    return tag.ToString();
				}

				private CounterTag GetCounterTag(string tag)
				{
                    return new CounterTag(tag);
				}
			}
		}
	}
}
