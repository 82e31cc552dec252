/*
 * Empty factory class for effects; it has no members yet.
 */
using UnityEngine;

namespace ProjectN.Game.Fx
{
	public class FxFactory
	{
	}
}
