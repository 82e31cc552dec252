// Stand-in for HOTween's EaseType and LoopType (Holoville.HOTween): the ease curves and loop kinds the game names.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutQuart,
		EaseInCirc,
		EaseOutCirc,
		EaseInBack,
		EaseOutBack
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}
}
