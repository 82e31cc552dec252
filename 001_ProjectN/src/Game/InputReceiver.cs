namespace ProjectN.Game
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Manager for all input events in current game behavior
	/// </summary>
	public class InputReceiver : MonoBehaviour {

		public class MouseOrTouch {

			public Vector2 pos;
			public Vector2 localPos;
			public Vector2 delta;
			public Vector2 totalDelta;
			public GameObject last;
			public GameObject current;
			public GameObject pressed;
			public bool dragStarted;
			public bool touchBegan = true;
		}

		public enum ControlScheme {
			Mouse,
			Touch
		}

		public enum InputState {
			Press,
			Release,
			Click,
			DragStart,
			Drag,
			DragEnd
		}

		/// <summary>
		/// Most recently touched camera
		/// </summary>
		public Camera currentCamera;

		/// <summary>
		/// Current touch controls scheme
		/// </summary>
		public ControlScheme currentScheme;

		public MouseOrTouch currentTouch;

		/// <summary>
		/// Currently hovered game object
		/// </summary>
		public GameObject				hoveredObject;
		public Vector2					hoveredObjectLocalPos;
		
		/// <summary>
		/// Whether every active touch is processed, not only the first one
		/// </summary>
		public bool						allowMultiTouch = true;

		/// <summary>
		/// Drag threshold, i.e. how far should finger or mouse be moved to be recognized as a drag
		/// </summary>
		public float					touchDragThreshold = 20f;

		/// <summary>
		/// Click threshold, i.e. how far finger or mouse must be moved from initial pointer down
		/// position to not be recognized as a click
		/// </summary>
		public float					touchClickThreshold = 20f;

		/// <summary>
		/// Mouse and touch states
		/// </summary>
		private MouseOrTouch			mMouse = new MouseOrTouch();
		private Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

		/// <summary>
		/// Empty raycast hit returned when nothing was hit
		/// </summary>
		private RaycastHit				mEmpty = new RaycastHit();
		public RaycastHit				lastHit;

		/// <summary>
		/// Input event listeners
		/// </summary>
		public Action<InputState, Vector3> OnInput;

		/// <summary>
		/// Most recent tracked touch position
		/// </summary>
		public Vector2					lastTouchPosition = Vector2.zero;
		/// <summary>
		/// -1 marks the mouse.
		/// </summary>
		public int						currentTouchID = -1;

		#region Monobehaviour callbacks

		/// <summary>
		/// Initializes the mouse state with the current mouse position.
		/// </summary>
		void Awake() {
			// Seeding the position keeps the first mouse delta from being measured from the
			// origin.
			mMouse.pos.x = Input.mousePosition.x;
			mMouse.pos.y = Input.mousePosition.y;
			lastTouchPosition = mMouse.pos;
		}

		void Update()  {
			ProcessInput();
		}
		#endregion

		/// <summary>
		/// Main entry point for input processing.
		/// </summary>
		public void ProcessInput() {
			ProcessTouches();
		}
			
		/// <summary>
		/// Counts only states that currently hold a pressed object, with the mouse counted as one.
		/// </summary>
		public int touchCount {
			get {
				int count = 0;
				foreach (var p in mTouches) {
					if (p.Value.pressed != null) {
						++count;
					}
				}

				if (mMouse.pressed != null) {
					++count;
				}

				return count;
			}
		}

		/// <summary>
		/// Casts a ray from the camera at inPos (which could be mouse or touch pos) and reports whether an input receiver was hit
		/// </summary>
		public bool Raycast(Vector3 inPos, out RaycastHit hit) {
			currentCamera = FindObjectOfType<tk2dCamera>().camera;
			Vector3 worldPoint = currentCamera.ScreenToWorldPoint(inPos);
			// A NaN world point skips the raycast and reports no hit.
			if (!float.IsNaN(worldPoint.x) && !float.IsNaN(worldPoint.y)) {
				// The local position is relative to this receiver's transform and is updated even
				// when nothing is hit.
				hoveredObjectLocalPos = transform.InverseTransformPoint(worldPoint);
				Ray ray = currentCamera.ScreenPointToRay(inPos);
				int mask = currentCamera.cullingMask;
				float range = currentCamera.farClipPlane - currentCamera.nearClipPlane;
				if (Physics.Raycast(ray, out hit, range, mask)) {
					// Only colliders carrying an InputReceiver count as hits. On a miss,
					// hoveredObject is left as it was, and callers clear it.
					InputReceiver receiver = hit.collider.GetComponent<InputReceiver>();
					if (receiver != null) {
						hoveredObject = receiver.gameObject;
						return true;
					}
				}
			}
			hit = mEmpty;
			return false;
		}

		/// <summary>
		/// Gets mouse events state by mouse button number
		/// </summary>
		/// <param name="button">
		/// Button.
		/// </param>
		public MouseOrTouch GetMouse(int button) {
			return mMouse;
		}

		/// <summary>
		/// Gets or creates the touch event state based on finger id.
		/// </summary>
		/// <returns>
		/// The touch.
		/// </returns>
		/// <param name='id'>
		/// Identifier - Touches(0..n) or mouse(-1..-n)
		/// </param>
		public MouseOrTouch GetTouch(int id) {
			MouseOrTouch touch = null;			
			if (id < 0) {
				// Negative ids map to mouse buttons, so -1 becomes button 0. GetMouse returns the
				// single mouse state for every button.
				return GetMouse(-id - 1);
			}
			if (!mTouches.TryGetValue(id, out touch)) {
				touch = new MouseOrTouch();
				touch.touchBegan = true;
				mTouches.Add(id, touch);
			}
			return touch;
		}

		/// <summary>
		/// Removes the touch event state based on finger id.
		/// </summary>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		public void RemoveTouch(int id) {
			mTouches.Remove(id);
		}

		/// <summary>
		/// Processes mouse events.
		/// </summary>	                    
		public  void ProcessMouse() {

			if (!Raycast(Input.mousePosition, out lastHit)) {
				hoveredObject = null;
			}

			mMouse.current = hoveredObject;
			mMouse.localPos = hoveredObjectLocalPos;
			lastTouchPosition = Input.mousePosition;
			mMouse.delta = lastTouchPosition - mMouse.pos;
			mMouse.pos = lastTouchPosition;

			bool pressed = Input.GetMouseButtonDown(0);
			bool released = Input.GetMouseButtonUp(0);

			if (pressed || released) {
				currentScheme = ControlScheme.Mouse;
			}

			currentTouch = mMouse;
			currentTouchID = -1;
			ProcessTouch(pressed, released);
			currentTouch = null;

			mMouse.last = mMouse.current;
		}

		/// <summary>
		/// Processes the touches.
		/// </summary>
		public void ProcessTouches() {
			currentScheme = ControlScheme.Touch;
			for (int i = 0; i < Input.touchCount; ++i) {

				Touch input = Input.GetTouch(i);
				bool pressed = (input.phase == TouchPhase.Began);
				bool released = (input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended);

				if (allowMultiTouch) {
					currentTouchID = input.fingerId;
				}
				else {
					// In single-touch mode every finger shares the state stored under id 1.
					currentTouchID = 1;
				}

				currentTouch = GetTouch(currentTouchID);

				// A state seen for the first time still has touchBegan set, so it is treated as a
				// press even if its Began phase was never seen. This guarantees a Press before any
				// Drag or Release for that state.
				if (input.phase == TouchPhase.Began || currentTouch.touchBegan) {
					pressed = true;
				}

				currentTouch.touchBegan = false;
				// On press the delta is zeroed, so a new or reused state never counts movement
				// from a stale position.
				currentTouch.delta = pressed ? Vector2.zero : input.position - currentTouch.pos;
				currentTouch.pos = input.position;

				if (!Raycast(currentTouch.pos, out lastHit)) {
					hoveredObject = null;
				}

				currentTouch.last = currentTouch.current;
				currentTouch.current = hoveredObject;
				currentTouch.localPos = hoveredObjectLocalPos;
				lastTouchPosition = currentTouch.pos;

				ProcessTouch(pressed, released);

				// The state is removed only after the release events are dispatched. A later touch
				// with the same finger id gets a fresh state with touchBegan set.
				if (released) {
					RemoveTouch(currentTouchID);
				}

				currentTouch.last = null;
				currentTouch = null;

				if (!allowMultiTouch) {
					break;
				}
			}
		}

		public void ProcessTouch(bool pressed, bool unpressed) {
			float drag = touchDragThreshold;
			float click = touchClickThreshold;
			Vector3 pos = currentTouch.localPos;

			if (pressed) {
				currentTouch.pressed = currentTouch.current;
				currentTouch.totalDelta = Vector2.zero;
				EventDispatch(InputState.Press, pos);
			}
			else if (currentTouch.pressed != null) {
				// Movement is accumulated only when the pointer moved or the object under it
				// changed.
				if (currentTouch.delta.magnitude != 0f || currentTouch.current != currentTouch.last) {
					currentTouch.totalDelta += currentTouch.delta;

					bool justStarted = false;
					float mag = currentTouch.totalDelta.magnitude;
					if (!currentTouch.dragStarted && drag < mag) {
						justStarted = true;
						currentTouch.dragStarted = true;
						// The first Drag after the threshold is crossed reports the whole
						// accumulated movement. With a threshold of 20, moves of (12,0) and then
						// (12,0) give a total of 24, so DragStart and Drag fire on the second
						// frame with delta (24,0).
						currentTouch.delta = currentTouch.totalDelta;
					}

					if (currentTouch.dragStarted) {
						if (justStarted) {
							EventDispatch(InputState.DragStart, pos);
						}
						EventDispatch(InputState.Drag, pos);
						currentTouch.last = currentTouch.current;
					}
				}
			}

			if (unpressed) {
				if (currentTouch.pressed != null) {
					
					if (currentTouch.dragStarted) {
						EventDispatch(InputState.DragEnd, pos);
					}

					// Click fires only while the total movement since the press stays under the
					// click threshold. It is dispatched after DragEnd and before Release.
					if (currentTouch.totalDelta.magnitude < click) {
						EventDispatch(InputState.Click, pos);
					}

					EventDispatch(InputState.Release, pos);
				}
				currentTouch.dragStarted = false;
				currentTouch.pressed = null;
			}
		}

		private void EventDispatch(InputState state, Vector3 pos) {
			if (OnInput != null) {
				OnInput(state, pos);
			}
		}
	}
}
