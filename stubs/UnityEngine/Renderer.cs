// Stand-in for the Unity engine's Renderer and MeshRenderer: hold the draw settings the callers set (sorting layer and
// order); nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer
	{
	}
}
