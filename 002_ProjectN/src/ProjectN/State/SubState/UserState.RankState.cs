/*
 * Pairs a user id string with an integer score.
 */
namespace ProjectN.State.SubState
{
	public class RankState
	{
		public string uid { get; set; }
		public int score { get; set; }
	}
}
