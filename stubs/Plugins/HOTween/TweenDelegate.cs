// Stand-in for HOTween's TweenDelegate (Holoville.HOTween.Core): the callback type of OnUpdate/OnComplete.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
