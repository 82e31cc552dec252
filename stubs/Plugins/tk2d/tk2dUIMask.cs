// Stand-in for 2D Toolkit's tk2dUIMask: a mask component; the game only looks it up as a marker.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
}
