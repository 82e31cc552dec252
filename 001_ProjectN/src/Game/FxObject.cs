/*
 * Wraps a tk2d sprite and its animator in named float and vector properties, so HOTween can tween
 * alpha, scale, rotation and each position axis, and pooled effects can start and stop clips.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Galnovik;

namespace ProjectN.Game
{
	public class FxObject : MonoBehaviour
	{
		public tk2dSpriteCollectionData collection;
		public tk2dSprite image;
		public tk2dSpriteAnimator animator;

		protected Transform Trans;

		void Awake()
		{
			Trans = transform;
		}

		/// <summary>
		/// Replaces the animator's completion callback on each call, so passing null clears one
		/// left from a previous use; it does nothing without an animator.
		/// </summary>
		public void Play(string value, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> callback)
		{
			if(animator != null)
			{
				animator.AnimationCompleted = callback;
				animator.Play(value);
			}
		}

		public void Stop()
		{
			if(animator != null)
				animator.Stop();
		}

		public string sprite
		{
			set
			{
				OOO.Set(image, collection, value);
			}
		}

		public Vector3 scale
		{
			get{ return image.scale; }
			set{ image.scale = value; }
		}

		public Vector3 position
		{
			get{ return Trans.localPosition; }
			set{ Trans.localPosition = value; }
		}

		/// <summary>
		/// Reads and writes the world rotation around z, while position, X and Y use local
		/// coordinates.
		/// </summary>
		public float rotation
		{
			get{ return Trans.rotation.eulerAngles.z; }
			set{ Trans.rotation = Quaternion.Euler(new Vector3(0, 0, value)); }
		}

		public float alpha
		{
			get
			{
				return image.color.a;
			}

			set
			{
				Color color = image.color;
				color.a = value;
				image.color = color;
			}
		}

		/// <summary>
		/// X and Y are separate properties so each axis can be tweened with its own easing.
		/// </summary>
		public float X
		{
			get
			{
				return Trans.localPosition.x;
			}

			set
			{
				Vector3 pos = Trans.localPosition;
				pos.x = value;
				Trans.localPosition = pos;
			}
		}

		public float Y
		{
			get
			{
				return Trans.localPosition.y;
			}

			set
			{
				Vector3 pos = Trans.localPosition;
				pos.y = value;
				Trans.localPosition = pos;
			}
		}
	}
}
