/*
 * Tracks per-item boost counts and their cooldowns. Entries are keyed by the item type's int value
 * and created lazily in GetBoost, which every other method goes through, so Init must run first to
 * create the map. ConsumeItem stamps the use time, which starts the cooldown that
 * remainTimeSeconds reports. UpdateBoost refills an in-game boost to one once its count is zero
 * and that cooldown has passed.
 */
using System.Collections.Generic;
using LanneRo;
using ProjectN.Helper;
using ProjectN.GameData;

namespace ProjectN
{
    namespace State
	{
		namespace SubState
		{
			public class BoostState
			{
                public class OwnedBoost
                {
                    public int value { get; set; }
                    public int useTimeSeconds { get; set; }
                    public int cooltimeSeconds { get; set; }

                    /// <summary>
                    /// Derived from the clock on every read, so it is left out of JSON and only the
                    /// stored fields persist.
                    /// </summary>
                    [JsonIgnore]
                    public int remainTimeSeconds
                    {
                        get 
                        {
                            int curTimeSeconds = Timestamp.ToTimestamp(true);
                            // Example: used at 1000 with a 3600-second cooldown, a read at 2000
                            // gives 2600, and any read from 4600 on gives 0. A never-used entry
                            // has useTimeSeconds 0, so it reads 0.
                            int remainTimeSeconds = useTimeSeconds + cooltimeSeconds - curTimeSeconds;
                            if(remainTimeSeconds <= 0)
                                return 0;

                            return remainTimeSeconds;
                        }
                    }
                }

				[JsonForce]
				protected Dictionary<int, OwnedBoost> boostMap { get; set; }

                public OwnedBoost GetBoost(Consts.ITEM_TYPE item)
                {
                    if(boostMap.ContainsKey((int)item) == false)
                    {
                        // A new entry starts with value 0 and useTimeSeconds 0; only the cooldown
                        // comes from the item's BoostInfo.
                        BoostData.BoostInfo boostInfo = BoostData.Instance.GetBoost(item);
                        OwnedBoost ownedBoost = new OwnedBoost()
                        {
                            cooltimeSeconds = boostInfo.cooltime_h * Consts.HH,
                        };

                        boostMap.Add((int)item, ownedBoost);
                    }

                    return boostMap[(int)item];
                }

				public int GetCount(Consts.ITEM_TYPE item)
				{
					return GetBoost(item).value;
				}

                public int GetCooltimeSeconds(Consts.ITEM_TYPE item)
                {
                    OwnedBoost boost = GetBoost(item);
                    return boost.remainTimeSeconds;
                }

                public void UpdateBoost(Consts.ITEM_TYPE item)
                {
                    BoostData.BoostInfo boostInfo = BoostData.Instance.GetBoost(item);
                    if (boostInfo != null && boostInfo.ingame == true)
                    {
                        OwnedBoost ownedBoost = GetBoost(item);
                        // The refill needs both an empty count and an expired cooldown, and it
                        // sets the count to 1 rather than adding to it.
                        if (ownedBoost.value == 0 && ownedBoost.remainTimeSeconds == 0)
                        {
                            ownedBoost.value = 1;
                        }
                    }
                }

                public bool TryConsumeItem(Consts.ITEM_TYPE item, int value)
                {
                    OwnedBoost ownedBoost = GetBoost(item);
                    // Only compares the balance and changes nothing; ConsumeItem does the
                    // deduction.
                    return ownedBoost.value >= value;
                }

                public bool ConsumeItem(Consts.ITEM_TYPE item, int value)
                {
                    OwnedBoost ownedBoost = GetBoost(item);   
                    // The balance is not checked here, so callers use TryConsumeItem first.
                    ownedBoost.value -= value;

                    // Stamping the use time restarts the cooldown that remainTimeSeconds and
                    // UpdateBoost read.
                    ownedBoost.useTimeSeconds = Timestamp.ToTimestamp(true);

                    return true;
                }

				public void RewardItem(Consts.ITEM_TYPE item, int value)
				{
                    OwnedBoost ownedBoost = GetBoost(item);
					// A reward raises the count without touching the cooldown.
					ownedBoost.value += value;
				}

                public void Init()
                {
                    // Replaces any existing map, discarding all stored boosts.
                    boostMap = new Dictionary<int, OwnedBoost>();
                }
			}
		}
	}
}
