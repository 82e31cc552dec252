using System.Collections;

namespace ProjectN.Game
{
    /// <summary>
    /// Something prepared once at boot by a coroutine (pools and the like).
    /// </summary>
    public interface IInitializer
    {
        IEnumerator Initialize();
    }
}
