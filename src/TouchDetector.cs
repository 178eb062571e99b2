/**
Detector de toques de pantalla, esta clase emite datos respecto del movimiento realizado sobre la pantalla
como también emite un evento cuando hacemos click sobre ella.

Para usarla en tiempo de ejecución se debe llamar a los métodos AddSwipeListener y AddTouchListener
para subscribirse a los datos emitidos por el detector, en caso de querer borrar un objeto que esté suscrito
hay que desuscribirlo con los métodos RemoveSwipeListener y RemoveTouchListener.
*/

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A simple class that is used to set and store data from swipe detection
/// </summary>
public struct SwipeData
{
	private ESwipeState state;

	private Vector2 position;

	private Vector2 deltaPosition;

	private Vector2 impulse;

	public SwipeData(ESwipeState state, Vector2 position, Vector2 deltaPosition, Vector2 impulse)
	{
		this.state = state;
		this.position = position;
		this.deltaPosition = deltaPosition;
		this.impulse = impulse;
	}

	/// <summary>
	/// Status (BEGIN, SWIPING, END)
	/// </summary>
	public ESwipeState State
	{
		get { return state; }
	}

	/// <summary>
	/// Current position in the screen
	/// </summary>
	public Vector2 Position
	{
		get { return position; }
	}
	
	/// <summary>
	/// Distance covered between this frame and the last
	/// </summary>
	public Vector2 DeltaPosition
	{
		get { return deltaPosition; }
	}

	/// <summary>
	/// Impulse normalize for simplify interaction with objects or forces.
	/// X axis has value -1 if movement is left and 1 if it is right.
	/// Y axis has value -1 if it is down and 1 if it is up.
	/// </summary>
	public Vector2 Impulse
	{
		get { return impulse; }
	}

	/// <summary>
	/// Updates in place. Because SwipeData is a value type, copies already handed to listeners do
	/// not change.
	/// </summary>
	public void SetData(ESwipeState state, Vector2 position, Vector2 deltaPosition, Vector2 impulse)
	{
		this.state = state;
		this.position = position;
		this.deltaPosition = deltaPosition;
		this.impulse = impulse;
	}
}

/// <summary>
/// Class to detect the drag and drop on mobile device
/// </summary>
public class TouchDetector : MonoBehaviour 
{
	/// <summary>
	/// Static, so setting it silences every detector at once.
	/// </summary>
	public static bool disable = false;
	// Spots
	private static List<ITouchListener> touchListeners = new List<ITouchListener>();
	/// <summary>
	/// These static lists outlive scenes, so destroyed listeners must unsubscribe or they keep
	/// receiving calls. Adding or removing a listener from inside a callback throws, because the
	/// list is being enumerated.
	/// </summary>
	private static List<ISwipeListener> swipeListeners = new List<ISwipeListener>();

	// Public Methods

	/// <summary>
	/// Add an object as a listener of touch
	/// </summary>
	/// <param name='listener'>
	/// Listener.
	/// </param>
	public static void AddSwipeListener(ISwipeListener listener)
	{
		swipeListeners.Add(listener);
	}

	/// <summary>
	/// Remove a listener of touch
	/// </summary>
	/// <param name='listener'>
	/// Listener.
	/// </param>
	public static void RemoveSwipeListener(ISwipeListener listener)
	{
		swipeListeners.Remove(listener);
	}
	
	/// <summary>
	/// Add a listener of touch
	/// </summary>
	/// <param name='listener'>
	/// Listener.
	/// </param>
	public static void AddTouchListener(ITouchListener listener)
	{
		touchListeners.Add(listener);
	}
	
	/// <summary>
	/// Remove a listener of touch
	/// </summary>
	/// <param name='listener'>
	/// Listener.
	/// </param>
	public static void RemoveTouchListener(ITouchListener listener)
	{
		touchListeners.Remove(listener);
	}

	// Utils and Helpers Methods

	/// <summary>
	/// Emit the touch event
	/// </summary>
	private static void EmitSwipeData(SwipeData swipe)
	{
		foreach(ISwipeListener listener in swipeListeners)
		{
			listener.Swipe(swipe);
		}
	}
	
	/// <summary>
	/// Emit the first touch event
	/// </summary>
	private static void EmitFirstSwipe(SwipeData swipe)
	{
		foreach(ISwipeListener listener in swipeListeners)
		{
			listener.FirstSwipe(swipe);
		}
	}
	
	/// <summary>
	/// Emit the last touch event
	/// </summary>
	private static void EmitLastSwipe(SwipeData swipe)
	{
		foreach(ISwipeListener listener in swipeListeners)
		{
			listener.LastSwipe(swipe);
		}
	}

	/// <summary>
	/// Emit the touch event
	/// </summary>
	private static void EmitTouchDown()
	{
		foreach(ITouchListener listener in touchListeners)
		{
			listener.TouchDown();
		}
	}

	/// <summary>
	/// Emit the touch event
	/// </summary>
	private static void EmitTouchUp()
	{
		foreach(ITouchListener listener in touchListeners)
		{
			listener.TouchUp();
		}
	}

	// Inspector variables

	public float maxXPixelsInFrame = 50;

	public float maxYPixelsInFrame = 50;

	public float minTimeForSwipe = 0.5f;

	// Private variables

	private ESwipeState state;

	private Vector2 currentPos;

	private Vector2 prevPos;

	private Vector2 deltaPos;

	private Vector2 impulse;

	private SwipeData swipe;
	
	private float elapsedTime;
	                   
	// Unity Methods
	void Awake()
	{
		useGUILayout = false;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		// Starting at END lets the first press be accepted.
		state = ESwipeState.END;
		currentPos = prevPos = deltaPos = impulse = Vector2.zero;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Nothing is tracked while GUI is in use or detection is disabled, and the state is left
		// as it was.
		if (SGObject.sgController.usingGUI||disable)
			return;
		// Mouse button 0 also follows the first touch on mobile through Unity's touch-to-mouse
		// simulation. A new press is accepted only when no gesture is in progress.
		if (Input.GetMouseButtonDown(0) && (state == ESwipeState.NONE || state == ESwipeState.END))
		{
			elapsedTime = 0;
			state = ESwipeState.BEGIN;
			currentPos = Input.mousePosition;
			prevPos = currentPos;
			deltaPos = Vector2.zero;
			
			EmitTouchDown();
		}
		else if (Input.GetMouseButton(0))
		{
			if (state == ESwipeState.BEGIN)
			{
				elapsedTime += Time.deltaTime;
				// The first swipe needs the press held past minTimeForSwipe and some movement
				// since the last sample. Without movement, the timer restarts for another window.
				if (minTimeForSwipe < elapsedTime)
				{
					elapsedTime = 0;
					CalculateSwipeData();
					if (deltaPos.sqrMagnitude > 0)
					{
						state = ESwipeState.SWIPING;
						EmitFirstSwipe(swipe);
					}
				}
			}
			else if (state == ESwipeState.SWIPING)
			{
				CalculateSwipeData();
				EmitSwipeData(swipe);
			}

		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (state == ESwipeState.SWIPING)
			{
				CalculateSwipeData();
				EmitLastSwipe(swipe);
			}
			// Emit click event
			else if (state == ESwipeState.BEGIN)
			{
				EmitTouchUp();
			}

			// Any release ends the gesture, whatever state it was in.
			state = ESwipeState.END;
		}
	}
	
	/// <summary>
	/// Calculate the swipe Data
	/// </summary>
	private void CalculateSwipeData()
	{
		currentPos = Input.mousePosition;
		// The delta is measured from the previous sample, not necessarily the previous frame.
		deltaPos = currentPos - prevPos;
		prevPos = currentPos;

		// Each axis is scaled and clamped separately: a delta of (25, -80) with limits of 50 gives
		// (0.5, -1).
		impulse = new Vector2(Mathf.Clamp(deltaPos.x / maxXPixelsInFrame, -1, 1), Mathf.Clamp(deltaPos.y / maxYPixelsInFrame, -1, 1));

		swipe.SetData(state, currentPos, deltaPos, impulse);
	}
}
