/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace ProjectN.Game
{
    public class StageBoard : MonoBehaviour
    {
    }
}
