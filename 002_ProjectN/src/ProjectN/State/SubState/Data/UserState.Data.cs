/*
 * Holds small data records kept in user state: a counter key, a mark record and a message request.
 * CounterTag converts to and from a "type_target" string. Its Equals and GetHashCode both use Type
 * and Target, so tags can serve as dictionary keys. Request carries a message and its item
 * payload, and its static factories set MessageType, ItemType and Count for each kind of message.
 */
using LanneRo.Convert;
using ProjectN.Helper;

namespace ProjectN.State.SubState.Data
{
	public class CounterTag
	{
		public Counter.CounterTypes Type { get; set; }
		public string Target { get; set; }

		public CounterTag()
		{

		}

		/// <summary>
		/// Expects "type_target" with at least one underscore, because indexing parsedData[1]
		/// throws otherwise. Enum.Parse accepts the numeric form that ToString writes, so "3_abc"
		/// yields enum value 3 with Target "abc", while "3_" gives a null Target.
		/// </summary>
		public CounterTag(string data)
		{
			var parsedData = data.Split('_');
			Type = (Counter.CounterTypes)System.Enum.Parse(typeof(Counter.CounterTypes), parsedData[0]);

			if (string.IsNullOrEmpty(parsedData[1]))
				Target = null;
			else
				Target = parsedData[1];
		}

		/// <summary>
		/// A null Target matches only another null Target; otherwise the strings are compared by
		/// value, and Type must agree in every case.
		/// </summary>
		public override bool Equals(object obj)
		{
			var target = obj as CounterTag;
			if (target == null)
				return false;

			if (Type != target.Type)
				return false;

			if (Target == null || target.Target == null)
			{
				if (Target != target.Target)
					return false;
			}

			if (Target != null && target.Target != null)
			{
				if (!Target.Equals(target.Target))
					return false;
			}
			
			return true;
		}

		/// <summary>
		/// Combines the same two fields that Equals compares, with a null Target counting as 0, so
		/// equal tags hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = (Target != null) ? Target.GetHashCode() : 0;
			hashCode = (hashCode * 397) ^ Type.GetHashCode();
			return hashCode;
		}

		/// <summary>
		/// Writes the enum's numeric value, and writes a null or empty Target as nothing, e.g.
		/// "3_"; the string constructor reads that back with Target null.
		/// </summary>
		public override string ToString()
		{
			return ((int)Type) + "_" + (string.IsNullOrEmpty(Target) ? "" : Target);
		}
	}

	public class MarkData
	{
		public Consts.MESSAGE_TYPE MessageType { get; set; }
		public int At { get; set; }
		public string To { get; set; }
	}

	public class Request
	{
		public Consts.MESSAGE_TYPE MessageType { get; set; }
		public Consts.ITEM_TYPE ItemType { get; set; }
		public int Count { get; set; }
		public int At { get; set; }
		public string From { get; set; }

		public override bool Equals(object obj)
		{
			var target = obj as Request;
			if (target == null)
				return false;

			return MessageType.Equals(target.MessageType)
			       && ItemType.Equals(target.ItemType)
			       && Count == target.Count
			       && At == target.At
			       && From.Equals(target.From);
		}

		public static Request CreateCash(string from, int actionTime, int count = 1)
		{
			return new Request()
			{
				MessageType = Consts.MESSAGE_TYPE.GIFT,
				ItemType = Consts.ITEM_TYPE.CASH,
				Count = count,
				At = actionTime,
				From = from,
			};
		}

		public static Request CreateGiftHeart(string from, int actionTime, int count = 1)
		{
			return new Request()
			{
				MessageType = Consts.MESSAGE_TYPE.HEART,
				ItemType = Consts.ITEM_TYPE.HEART,
				Count = count,
				At = actionTime,
				From = from,
			};
		}

		public static Request CreateRequestHeart(string from, int actionTime)
		{
			return new Request()
			{
				MessageType = Consts.MESSAGE_TYPE.HEART_REQUEST,
				ItemType = Consts.ITEM_TYPE.HEART,
				Count = 1,
				At = actionTime,
				From = from,
			};
		}

		/// <summary>
		/// Unlock requests and responses reuse Count to carry the episode id rather than a
		/// quantity.
		/// </summary>
		public static Request CreateUnlockRequest(string from, int episodeId, int actionTime)
		{
			return new Request()
			{
				MessageType = Consts.MESSAGE_TYPE.UNLOCK_REQUEST,
				ItemType = Consts.ITEM_TYPE.HEART,
				Count = episodeId,
				At = actionTime,
				From = from,
			};
		}

		public static Request CreateUnlockResponse(string from, int episodeId, int actionTime)
		{
			return new Request()
			{
				MessageType = Consts.MESSAGE_TYPE.UNLOCK_RESPONSE,
				ItemType = Consts.ITEM_TYPE.HEART,
				Count = episodeId,
				At = actionTime,
				From = from,
			};
		}

		public static Request CreateGift(string from, Consts.ITEM_TYPE giftType, int actionTime)
		{
			return new Request()
			{
				MessageType = Consts.MESSAGE_TYPE.GIFT,
				ItemType = giftType,
				Count = 1,
				At = actionTime,
				From = from,
			};
		}

		public static Request CreateGiftRequest(string from, int actionTime)
		{
			return new Request()
				{
					MessageType = Consts.MESSAGE_TYPE.GIFT_REQUEST,
					ItemType = Consts.ITEM_TYPE.NONE,
					Count = 1,
					At = actionTime,
					From = from,
				};
		}
	}
}
