namespace ProjectN.Game
{
    /// <summary>
    /// Script of the warp prefab ("Game/Warp"), the mask over a warp cell. BlockContainer finds
    /// the warps under the board by their tk2dUIMask, so the warp is one.
    /// </summary>
    public class Warp : tk2dUIMask
    {
    }
}
