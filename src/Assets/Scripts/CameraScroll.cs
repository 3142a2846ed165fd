using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class handels inputs and aplys apropreate camera transformations 
/// (drag, scroll, zoom) after input
/// </summary>
public class CameraScroll : MonoBehaviour
{

	/// <summary>
	/// Keyed by fingerId and static, so it is shared by all instances.
	/// </summary>
	private static Dictionary<int, bool> touchesStartedOverGUI = new Dictionary<int, bool> ();
	/// <summary>
	/// Gets the camera scroll instance. This class is singleton.
	/// </summary>
	/// <value>The camera scroll instance.</value>
	public static CameraScroll CameraScrollInstance { get; private set; }
	/// <summary>
	/// Gets the state of camera.
	/// </summary>
	/// <value>The state.</value>
	public CameraState State
	{
		get { return this.cameraState; }
	}
	/// <summary>
	/// Gets a value indicating whether last mouse/touch inputwas > dragging.
	/// </summary>
	/// <value><c>true</c> if was dragged; otherwise, <c>false</c>.</value>
	public bool WasDragged { get; private set; }
	/// <summary>
	/// Sets up animation to get Camera at target point
	/// </summary>
	/// <param name="regionView">Region view to go to. </param>
	/// <param name="secondRegionView">Second region view. In this case camera will be positioned
	/// between both regions</param>
	public void StartScrollAnimationToRegion(	RegionView regionView, 
	                                         	RegionView secondRegionView = null)
	{
		// With a second region, the target is the midpoint of both.
		Vector2 target = regionView.transform.position;
		if (secondRegionView != null)
		{
			Vector2 tmp = secondRegionView.transform.position;
			target += tmp;
			target /= 2;
		}

		this.keyFrames.Clear ();
		this.keyFrames.Add (this.transform.position);
		// The offset makes the target land at the centre of the visible canvas area rather than
		// the full viewport.
		this.keyFrames.Add (target + this.screenWorldDeltaPosition);
		this.StartAnimation();
	}
	
	#region varibles

	/// <summary>
	/// Mouse position at the start of dragging
	/// </summary>
	private Vector2 startDragPosition;
	/// <summary>
	/// Camera position at the start of dragging
	/// </summary>
	private Vector3 startCameraPosition;
	/// <summary>
	/// Size (in world cordins)of camera view
	/// </summary>
	private Vector2 screenWorldSize;
	/// <summary>
	/// Delta between bord of world map and screen bord 
	/// </summary>
	private Vector2 screenWorldDeltaPosition;
	/// <summary>
	/// Key camera positions for animation to go trrhu
	/// </summary>
	[SerializeField]
	private List<Vector2> keyFrames = new List<Vector2>();
	/// <summary>
	/// Camera posiont at levelframe
	/// </summary>
	private List<Vector2> snapedKeyFrames = new List<Vector2>();
	/// <summary>
	/// Minimum orthographic camera size
	/// </summary>
	const float minCameraSize = 5.5f;
	/// <summary>
	/// Maximum orthographic camera size
	/// </summary>
	const float maxCameraSize = 17.0f;
	/// <summary>
	/// Default orthographic camera size
	/// </summary>
	const float defaultCameraSize = 14.0f;
	/// <summary>
	/// Board reference
	/// </summary>
	private Board board;
	/// <summary>
	/// Gameplay Controller comp reference
	/// </summary>
	private GameplayController gameplayController;

	/// <summary>
	/// Current camera state.
	/// </summary>
	private CameraState cameraState = CameraState.none;

	/// <summary>
	/// Current key frame id of transitition from one point of camera to another in animation
	/// </summary>
	private int keyFrameID = 0;
	
	/// <summary>
	/// Target object reference for following
	/// </summary>
	private GameObject targetObject = null;

	/// <summary>
	/// Camera delay agrument of SmothDam during following
	/// </summary>
	protected float damping = 1.0f;
	
	/// <summary>
	/// The look ahead factor that changes camera point a little .
	/// </summary>
	public float lookAheadFactor = 3.0f;
	
	private Vector3 m_CurrentVelocity;
	
	/// <summary>
	/// The maxScrollDeltaHistory number - nesessary for considering inertia scrolling
	/// </summary>
	int maxScrollDeltaHistory = 1;
	
	/// <summary>
	/// The animation position factor.
	/// </summary>
	private float animationPositionFactor;
	
	/// <summary>
	/// The animation acceleration.
	/// </summary>
	private float animationAcceleration;
	/// <summary>
	/// The animation time counter.
	/// </summary>
	private float animationTimeCounter;

	/// <summary>
	/// The last 2 finger touches distace
	/// </summary>
	private float pinchDistaceAtStart;
	/// <summary>
	/// The orthographic camera size at level start.
	/// </summary>
	private float orthographicCameraSizeAtLevelStart;
	/// <summary>
	/// The orthographic camera size at zoom start
	/// </summary>
	private float orthographicCameraSizeAtStartZooming;
	/// <summary>
	/// The sensitiveDragDetecionFactor. When mouse moves squreMagniture of this distance,
	/// since UnityEngine.Input.GetMouseButtonDown(0) it is considered that screen is
	/// dragging
	/// </summary>
	private float sensitiveDragDetecionFactor;

	/// <summary>
	/// The last darg delta.
	/// </summary>
	private Vector2 lastDragDelta;
	
	/// <summary>
	/// The inertia time.
	/// </summary>
	private float inertiaTime = 0f;

	/// <summary>
	/// The rect that camera position must stay in.
	/// </summary>
	private Rect cameraCurrentBorderRect;

	/// <summary>
	/// The duration of zoom out animation 
	/// </summary>
	private float zoomOutTime = 2f;
	/// <summary>
	/// The zoom out camera size.
	/// </summary>
	private float zoomOutCameraSize = 1f;
	/// <summary>
	/// The default camera positon.
	/// </summary>
	Vector2 defaultCameraPositon = new Vector2(0f, 0f);

	#endregion


	#region overriden methods
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Screen.dpi is 0 when the platform cannot report it. The threshold is 10% of an inch, at
		// least 3 pixels, and is stored squared for comparison with sqrMagnitude. Example: 320 dpi
		// gives 32 px, so 1024. The fallback is 6 px, so 36.
		if(Screen.dpi > 0)
		{
			Debug.Log("DPI: "+ Screen.dpi);
			const float coefficient = 0.1f;
			float sensitiveDistance = Screen.dpi * coefficient;
			if (sensitiveDistance < 3)
				sensitiveDistance = 3;
			this.sensitiveDragDetecionFactor = sensitiveDistance * sensitiveDistance;
		}
		else
			this.sensitiveDragDetecionFactor = 6.00f * 6.0f;
	}
	/// <summary>
	/// Called at first frame after initilization of all comps in gameobeject an all other gameobjects
	/// </summary>
	IEnumerator Start()
	{
		this.gameplayController = GetComponent<GameplayController>();
		CameraScrollInstance = this;
		// Snapping needs board.BoardSize, so this polls once per frame until the board exists.
		// Update does nothing until then.
		while (this.board == null)
		{
			GameObject boardGameObject =  GameObject.Find("Board");
			if (boardGameObject != null)
			{
				this.board = boardGameObject.GetComponent<Board>();
			}
			else
				yield return new WaitForEndOfFrame();
		}

		// The visible size must be known before snapping. The snapped start becomes the target of
		// StartZoomOut.
		this.recalculateScreenWorldSize ();
		this.transform.position = this.snapCameraPositionToLevelFrame(this.transform.position);
		this.defaultCameraPositon = this.transform.position;
	}

	/// <summary>
	/// Handles input and moves camera according to current state
	/// </summary>
	void Update()
	{
		EventSystem eventSystem = EventSystem.current;
		if (!object.ReferenceEquals(eventSystem, null))
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.touches[i].phase == TouchPhase.Began)
				{
					// A touch that began over GUI stays marked for its whole life, even after
					// moving off the GUI, until it ends or is cancelled. This runs before the
					// board check so no touch start is missed.
					touchesStartedOverGUI[Input.touches[i].fingerId] = eventSystem.IsPointerOverGameObject(Input.touches[i].fingerId);
				}
				else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
				{
					touchesStartedOverGUI.Remove(Input.touches[i].fingerId);
				}
			}
		}

		if (this.board == null)
			return;

		// A second touch overrides any state, including dragging and animating, unless a touch is
		// over GUI.
		if (Input.touchCount > 1 && this.cameraState != CameraState.pinchZoom && !IsMouseOverGUI())
		{
			this.startPinchZoom();
		}

		switch (this.cameraState)
		{
		case CameraState.none:
			if (MouseButtonIsDown(0))
				this.startDraging();
			break;
		case CameraState.draging:
			this.makeDraging();
			break;
		case CameraState.animating:
			this.makeAnimationStep();
			break;
		case CameraState.following:
			if (object.ReferenceEquals(this.targetObject, null))
			{
				this.cameraState = CameraState.none;
				return;
			}
			if (MouseButtonIsDown(0))
			{
				this.startDraging();
				return;
			}
			this.makeFollowStep();
			break;
		case CameraState.inertiaDrag:
			if (MouseButtonIsDown(0))
			{
				this.startDraging();
				return;
			}
			this.makeInertiaAnimationStep();
			break;
		case CameraState.pinchZoom:
			if (Input.touchCount < 2)
			{
				this.cameraState = CameraState.none;
				return;
			}
			this.makePinchZoom();
			break;
		case CameraState.zoomOut:
			if (MouseButtonIsDown(0))
			{
				this.unregisterItweenScript();
				this.startDraging();
			}
			else
				this.makeZoomOut();
			break;
		}

		if (Input.mouseScrollDelta.y != 0)
		{
			if (this.gameplayController == null || !this.gameplayController.IsAnyPopUpActive)
			{
				if (!IsMouseOverGUI())
				{
					// One wheel notch (delta 1) changes the size by 0.5. A pending zoom out is
					// cancelled; otherwise makeZoomOut would overwrite the size next frame.
					this.setCameraSize(Camera.main.orthographicSize + Input.mouseScrollDelta.y / 2);
					if (this.cameraState == CameraState.zoomOut)
					{
						this.unregisterItweenScript();
						this.cameraState = CameraState.none;
					}
				}
			}
		}
	}
	#endregion

	#region animation

	/// <summary>
	/// Snaps all key frames to the level frame
	/// </summary>
	private void snapKeyFramesToWorldFrame()
	{
		this.snapedKeyFrames.Clear();
		for (int i = 0; i < this.keyFrames.Count; i++)
		{
			this.snapedKeyFrames.Add(this.snapCameraPositionToLevelFrame(this.keyFrames[i]));
		}
	}

	/// <summary>
	/// Removes snaped key frames that are too close to previous one
	/// </summary>
	private void joinCloseSnapedKeyFrames()
	{
		int i = 0;
		while (i < this.snapedKeyFrames.Count - 1)
		{
			// Each frame is measured against the last kept frame, not the removed ones. A frame is
			// dropped unless it is more than a quarter of the visible size away on some axis.
			// Example: visible 20x12 needs more than 5 in x or 3 in y.
			Vector2 distance = this.snapedKeyFrames[i] - this.snapedKeyFrames[i + 1];
			distance.x = Mathf.Abs(distance.x);
			distance.y = Mathf.Abs(distance.y);
			Vector2 minDistance = this.screenWorldSize / 4;
			if (distance.x > minDistance.x || distance.y > minDistance.y)
				i++;
			else
				this.snapedKeyFrames.RemoveAt(i + 1);
		}
	}

	/// <summary>
	/// Starts the animation through key frames.
	/// </summary>
	public void StartAnimation()
	{
		this.snapKeyFramesToWorldFrame();
		this.joinCloseSnapedKeyFrames();
		// With fewer than two distinct frames there is nothing to animate, and the state stays
		// unchanged.
		if (this.snapedKeyFrames.Count <= 1)
			return;

		Vector3 startPosition = this.snapedKeyFrames[0];
		startPosition.z = this.transform.position.z;
		this.transform.position = startPosition;
		// Segment index 1 means the camera moves from frame 0 to frame 1.
		this.keyFrameID = 1;
		this.animationPositionFactor = 0;
		this.animationAcceleration = 0;
		this.animationTimeCounter = 0;
		this.m_CurrentVelocity = Vector3.zero;
		this.cameraState = CameraState.animating;
	}

	/// <summary>
	/// Moves camera one step of animation between key frames
	/// </summary>
	private void makeAnimationStep()
	{
		if (this.keyFrameID >= this.snapedKeyFrames.Count)
		{
			this.cameraState = CameraState.none;
			return;
		}

		Vector3 fromPosition = this.snapedKeyFrames[this.keyFrameID - 1];
		fromPosition.z = this.transform.position.z;
		Vector3 toPosition = this.snapedKeyFrames[this.keyFrameID];
		toPosition.z = this.transform.position.z;

		// Segment duration is at least damping seconds, or distance/6 for long segments (about 6
		// world units per second). Acceleration 7/d² drives an accelerate-then-ease curve; with d
		// = 1, the first half ends near t = 0.378 s and the second phase passes 1 near t = 0.173
		// s, where it is clamped.
		float duration = Mathf.Max(this.damping, Vector2.Distance(fromPosition, toPosition) / 6);
		this.animationAcceleration = 7 / (duration * duration);
		this.animationTimeCounter += Time.deltaTime;
		if (this.animationPositionFactor < 0.5f)
		{
			this.animationPositionFactor = this.animationAcceleration * this.animationTimeCounter * this.animationTimeCounter / 2;
			if (this.animationPositionFactor >= 0.5f)
				this.animationTimeCounter = 0;
		}
		else
		{
			this.animationPositionFactor = 0.5f + this.animationAcceleration * this.animationTimeCounter * (duration - this.animationTimeCounter) / 2;
		}
		if (this.animationPositionFactor > 1)
			this.animationPositionFactor = 1;

		Vector3 currentPosition = Vector3.Lerp(fromPosition, toPosition, this.animationPositionFactor);
		// Zero-length segments are skipped immediately. Each new segment restarts its timing.
		if (Vector2.Distance(currentPosition, toPosition) <= 0.01f || fromPosition == toPosition)
		{
			this.keyFrameID++;
			this.animationPositionFactor = 0;
			this.animationAcceleration = 0;
			this.animationTimeCounter = 0;
			currentPosition = toPosition;
		}
		// This re-snaps because the visible size may have changed since the frames were snapped.
		this.transform.position = this.snapCameraPositionToLevelFrame(currentPosition);
	}

	#endregion

	#region dragging

	/// <summary>
	/// Starts dragging the camera
	/// </summary>
	private void startDraging()
	{
		// While a popup is active the press is ignored and the state is left as is.
		if (this.gameplayController == null || !this.gameplayController.IsAnyPopUpActive)
		{
			this.WasDragged = false;
			this.cameraState = CameraState.draging;
			this.startDragPosition = Input.mousePosition;
			this.startCameraPosition = this.transform.position;
		}
	}

	/// <summary>
	/// Moves camera by mouse/touch while dragging
	/// </summary>
	private void makeDraging()
	{
		if (Input.GetMouseButton(0) && Input.touchCount < 2)
		{
			Vector2 mousePosition = Input.mousePosition;
			Vector2 dragDelta = mousePosition - this.startDragPosition;
			// Latches once the drag passes the threshold. It is reset only when a new drag starts.
			if (dragDelta.sqrMagnitude >= this.sensitiveDragDetecionFactor)
				this.WasDragged = true;

			// The pixel delta is converted to world units as a difference of two world points.
			// This cancels the camera position and scales with the current orthographic size.
			dragDelta = Camera.main.ScreenToWorldPoint(dragDelta) - Camera.main.ScreenToWorldPoint(Vector2.zero);
			Rect borderRect = this.getCameraCurrentBorderRect();
			Vector3 newPosition = this.startCameraPosition;
			newPosition.x -= dragDelta.x;
			newPosition.y -= dragDelta.y;

			// When the drag pushes past a border, the drag origin is rebased to the border and the
			// current pointer. Reversing direction then moves the camera at once instead of first
			// unwinding the overshoot.
			if (dragDelta.x > 0)
			{
				if (newPosition.x <= borderRect.min.x)
				{
					this.startCameraPosition.x = borderRect.min.x;
					this.startDragPosition.x = mousePosition.x;
					dragDelta.x = 0;
				}
			}
			else if (newPosition.x >= borderRect.max.x)
			{
				this.startCameraPosition.x = borderRect.max.x;
				this.startDragPosition.x = mousePosition.x;
				dragDelta.x = 0;
			}

			if (dragDelta.y > 0)
			{
				if (newPosition.y <= borderRect.min.y)
				{
					this.startCameraPosition.y = borderRect.min.y;
					this.startDragPosition.y = mousePosition.y;
					dragDelta.y = 0;
				}
			}
			else if (newPosition.y >= borderRect.max.y)
			{
				this.startCameraPosition.y = borderRect.max.y;
				this.startDragPosition.y = mousePosition.y;
				dragDelta.y = 0;
			}

			newPosition = this.startCameraPosition;
			newPosition.x -= dragDelta.x;
			newPosition.y -= dragDelta.y;
			// The last per-frame movement is kept as the initial inertia velocity.
			this.lastDragDelta = newPosition - this.transform.position;
			this.transform.position = newPosition;
		}
		else
		{
			this.cameraState = CameraState.none;
			this.considerInertiaScroll();
		}
	}

	/// <summary>
	/// Moves camera one step of inertia scrolling
	/// </summary>
	private void makeInertiaAnimationStep()
	{
		Vector3 newPosition = this.transform.position;
		newPosition.x += this.lastDragDelta.x;
		newPosition.y += this.lastDragDelta.y;
		// The lerp weight is the elapsed inertia time, so the delta decays faster each frame. Once
		// inertiaTime reaches 1, Lerp returns exactly zero, which ends inertia within about one
		// second.
		this.lastDragDelta = Vector3.Lerp(this.lastDragDelta, Vector3.zero, this.inertiaTime);
		this.inertiaTime += Time.deltaTime;
		this.transform.position = this.snapCameraPositionToLevelFrame(newPosition);
		if (this.lastDragDelta == Vector2.zero)
			this.cameraState = CameraState.none;
	}

	/// <summary>
	/// Starts inertia scrolling if camera was dragged
	/// </summary>
	private void considerInertiaScroll()
	{
		// Inertia starts only after a real drag that was still moving in its last frame.
		if (this.WasDragged && this.lastDragDelta != Vector2.zero)
		{
			this.inertiaTime = 0;
			this.cameraState = CameraState.inertiaDrag;
		}
	}

	#endregion

	#region zooming

	/// <summary>
	/// Starts the pinch zoom.
	/// </summary>
	private void startPinchZoom()
	{
		if (this.gameplayController == null || !this.gameplayController.IsAnyPopUpActive)
		{
			this.cameraState = CameraState.pinchZoom;
			this.pinchDistaceAtStart = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			this.orthographicCameraSizeAtStartZooming = Camera.main.orthographicSize;
		}
	}

	/// <summary>
	/// Changes camera size according to distance between two touches
	/// </summary>
	private void makePinchZoom()
	{
		if (Input.touchCount < 2)
		{
			this.cameraState = CameraState.none;
			return;
		}

		float pinchDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
		float pinchDelta = this.pinchDistaceAtStart - pinchDistance;
		// Scaled by the shorter screen side: closing the fingers by that full side adds 11.5 to
		// the size. Example: a 1080 short side and fingers 540 px closer gives +5.75.
		float sizeDelta = pinchDelta / Mathf.Min(Screen.height, Screen.width) * 11.5f;
		float cameraSize = this.orthographicCameraSizeAtStartZooming + sizeDelta;
		// At a size limit, the pinch origin is rebased to the current finger distance and the
		// limit size, so reversing the pinch responds immediately.
		if (cameraSize < minCameraSize)
		{
			cameraSize = minCameraSize;
			this.pinchDistaceAtStart = pinchDistance;
			this.orthographicCameraSizeAtStartZooming = cameraSize;
		}
		else if (cameraSize > maxCameraSize)
		{
			cameraSize = maxCameraSize;
			this.pinchDistaceAtStart = pinchDistance;
			this.orthographicCameraSizeAtStartZooming = cameraSize;
		}
		this.setCameraSize(cameraSize);
	}

	/// <summary>
	/// Sets the orthographic camera size clamped to min and max size.
	/// </summary>
	/// <param name="cameraSize">Camera size.</param>
	private void setCameraSize(float cameraSize)
	{
		if (cameraSize < minCameraSize)
			cameraSize = minCameraSize;
		else if (cameraSize > maxCameraSize)
			cameraSize = maxCameraSize;

		Camera.main.orthographicSize = cameraSize;
		// Order matters: the visible size and border rect depend on the new size, and the re-snap
		// keeps a zoomed-out view inside the board.
		this.recalculateScreenWorldSize();
		this.transform.position = this.snapCameraPositionToLevelFrame(this.transform.position);
	}

	/// <summary>
	/// Starts the zoom out animation to default camera size and position.
	/// </summary>
	public void StartZoomOut()
	{
		this.cameraState = CameraState.zoomOut;
		// The size tween waits 20% of zoomOutTime and runs the remaining 80%. It always starts
		// from minCameraSize. The position tween starts at once. With zoomOutTime 2, the move ends
		// at 1.6 s and the size ends at 2 s.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", minCameraSize,
			"to", defaultCameraSize,
			"time", this.zoomOutTime * 0.8f,
			"onupdatetarget", this.gameObject,
			"onupdate", "zoomOutOnUpdateCallback",
			"easetype", iTween.EaseType.easeInOutQuint,
			"delay", this.zoomOutTime * 0.2f));

		Vector2 currentPosition = this.transform.position;
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", currentPosition,
			"to", this.defaultCameraPositon,
			"time", this.zoomOutTime * 0.8f,
			"onupdatetarget", this.gameObject,
			"onupdate", "moveToDefaultOnUpdateCallback",
			"easetype", iTween.EaseType.easeInOutQuint));
	}

	/// <summary>
	/// iTween calls this and moveToDefaultOnUpdateCallback by their string names, so renaming
	/// either stops the zoom out silently.
	/// </summary>
	private void zoomOutOnUpdateCallback(float cameraSize)
	{
		this.zoomOutCameraSize = cameraSize;
	}

	private void moveToDefaultOnUpdateCallback(Vector2 cameraPosition)
	{
		Vector3 newPosition = cameraPosition;
		newPosition.z = this.transform.position.z;
		this.transform.position = newPosition;
	}

	/// <summary>
	/// Applies zoom out size until default camera size is reached
	/// </summary>
	private void makeZoomOut()
	{
		// This stops once the default size is reached. Before the delayed size tween starts,
		// zoomOutCameraSize keeps its last value, which setCameraSize clamps up to minCameraSize.
		if (Camera.main.orthographicSize < defaultCameraSize)
			this.setCameraSize(this.zoomOutCameraSize);
		else
			this.cameraState = CameraState.none;
	}

	/// <summary>
	/// Zooms camera in and positions it at region.
	/// </summary>
	/// <param name="region">Region.</param>
	public void SetPositionToRegion(RegionView region)
	{
		// Resets the stored tween value so the delay phase of a later zoom out applies
		// minCameraSize.
		this.zoomOutCameraSize = 1f;
		this.setCameraSize(minCameraSize);
		Vector3 regionPosition = region.transform.position;
		regionPosition.z = this.transform.position.z;
		regionPosition = this.snapCameraPositionToLevelFrame(regionPosition);
		this.transform.position = regionPosition;
	}

	private void unregisterItweenScript()
	{
		iTween.Stop(this.gameObject);
	}

	#endregion

	#region following

	/// <summary>
	/// Starts following the target object.
	/// </summary>
	public void StartFollowing()
	{
		if (object.ReferenceEquals(this.targetObject, null))
			return;
		this.m_CurrentVelocity = Vector3.zero;
		this.cameraState = CameraState.following;
	}

	/// <summary>
	/// Ends following the target object.
	/// </summary>
	public void EndFollowing()
	{
		if (this.cameraState == CameraState.following)
			this.cameraState = CameraState.none;
	}

	/// <summary>
	/// Moves camera one step towards target object
	/// </summary>
	private void makeFollowStep()
	{
		// Keeps the target lookAheadFactor units left of the view centre.
		Vector3 lookAhead = this.lookAheadFactor * Vector3.right;
		Vector3 targetPosition = this.targetObject.transform.position + lookAhead;
		targetPosition.z = this.transform.position.z;
		targetPosition = this.snapCameraPositionToLevelFrame(targetPosition);
		if (targetPosition == this.transform.position)
			return;

		Vector3 newPosition = Vector3.SmoothDamp(this.transform.position, targetPosition, ref this.m_CurrentVelocity, this.damping);
		this.transform.position = this.snapCameraPositionToLevelFrame(newPosition);
	}

	#endregion

	#region level frame

	/// <summary>
	/// Recalculates the size of camera view in world coordinates.
	/// </summary>
	private void recalculateScreenWorldSize()
	{
		Vector2 viewportMin = Camera.main.ViewportToWorldPoint(Vector2.zero);
		Vector2 viewportMax = Camera.main.ViewportToWorldPoint(Vector2.one);
		Vector2 visibleMin = viewportMin;
		Vector2 visibleMax = viewportMax;
		if (this.gameplayController != null)
		{
			visibleMin = Camera.main.ViewportToWorldPoint(this.gameplayController.MainCanvasManager.VisibleScreenSpace.min);
			visibleMax = Camera.main.ViewportToWorldPoint(this.gameplayController.MainCanvasManager.VisibleScreenSpace.max);
		}
		// Offset from the centre of the visible canvas area to the viewport centre. It does not
		// depend on camera position. Example: viewport y 0..10, visible y 0..8 gives (0 + (8 -
		// 10)) / 2 = -1, negated to 1, so a camera at y = 1 shows world y = 0 at the visible
		// centre.
		this.screenWorldDeltaPosition = (visibleMin - viewportMin + (visibleMax - viewportMax)) / 2;
		this.screenWorldDeltaPosition *= -1;
		this.screenWorldSize = visibleMax - visibleMin;
		this.recalculateCameraCurrentBorderRect();
	}

	/// <summary>
	/// Recalculates the rect that camera position must stay in.
	/// </summary>
	private void recalculateCameraCurrentBorderRect()
	{
		// The camera can travel only as far as the board exceeds the visible area, and never a
		// negative amount. The rect is centred on screenWorldDeltaPosition. Example: board 30
		// wide, visible 20, gives x from delta - 5 to delta + 5.
		Vector2 borderSize = new Vector2(Mathf.Max(this.board.BoardSize.x - this.screenWorldSize.x, 0),
		                                 Mathf.Max(this.board.BoardSize.y - this.screenWorldSize.y, 0));
		Vector2 borderPosition = new Vector2(this.screenWorldDeltaPosition.x - borderSize.x / 2,
		                                     this.screenWorldDeltaPosition.y - borderSize.y / 2);
		this.cameraCurrentBorderRect = new Rect(borderPosition, borderSize);
	}

	private Rect getCameraCurrentBorderRect()
	{
		return this.cameraCurrentBorderRect;
	}

	/// <summary>
	/// Clamps camera position so that camera view stays inside the level.
	/// </summary>
	/// <returns>The snapped camera position.</returns>
	/// <param name="cameraPosition">Camera position.</param>
	private Vector3 snapCameraPositionToLevelFrame(Vector3 cameraPosition)
	{
		Rect borderRect = this.getCameraCurrentBorderRect();
		// When the view covers the whole board on an axis, the camera is pinned to the centring
		// offset instead of being clamped.
		if (this.screenWorldSize.x >= this.board.BoardSize.x)
			cameraPosition.x = this.screenWorldDeltaPosition.x;
		else if (cameraPosition.x < borderRect.min.x)
			cameraPosition.x = borderRect.min.x;
		else if (cameraPosition.x > borderRect.max.x)
			cameraPosition.x = borderRect.max.x;

		if (this.screenWorldSize.y >= this.board.BoardSize.y)
			cameraPosition.y = this.screenWorldDeltaPosition.y;
		else if (cameraPosition.y < borderRect.min.y)
			cameraPosition.y = borderRect.min.y;
		else if (cameraPosition.y > borderRect.max.y)
			cameraPosition.y = borderRect.max.y;

		return cameraPosition;
	}

	#endregion

	#region input helpers

	/// <summary>
	/// Returns true if mouse button was pressed this frame and not over GUI.
	/// </summary>
	/// <param name="button">Mouse button.</param>
	public static bool MouseButtonIsDown(int button)
	{
		bool isDown = Input.GetMouseButtonDown(button);
		if (IsMouseOverGUI())
			isDown = false;
		return isDown;
	}

	/// <summary>
	/// Determines whether mouse or any touch is over GUI.
	/// </summary>
	/// <returns><c>true</c> if mouse or touch is over GUI; otherwise, <c>false</c>.</returns>
	public static bool IsMouseOverGUI()
	{
		bool isOverGUI = false;
		EventSystem eventSystem = EventSystem.current;
		if (!object.ReferenceEquals(eventSystem, null))
		{
			// With no argument this checks the mouse pointer. Touches are checked per finger
			// below.
			if (eventSystem.IsPointerOverGameObject())
			{
				isOverGUI = true;
			}
			else
			{
				Touch[] touches = Input.touches;
				for (int i = 0; i < touches.Length; i++)
				{
					int fingerId = touches[i].fingerId;
					if (touchesStartedOverGUI.ContainsKey(fingerId) && touchesStartedOverGUI[fingerId])
						isOverGUI = true;
					else if (eventSystem.IsPointerOverGameObject(fingerId))
						isOverGUI = true;
				}
			}
		}
		return isOverGUI;
	}

	/// <summary>
	/// Determines whether click on map should be ignored (over GUI, dragging or animating camera).
	/// </summary>
	public static bool ShouldClickOnMapBeIgnored()
	{
		bool ignore = IsMouseOverGUI();
		if (!ignore && CameraScrollInstance != null)
		{
			// A press still under the drag threshold counts as a click. Every state other than
			// none and dragging blocks clicks.
			if (CameraScrollInstance.State == CameraState.draging && CameraScrollInstance.WasDragged)
				ignore = true;
			else if (CameraScrollInstance.State != CameraState.draging)
				ignore = CameraScrollInstance.State != CameraState.none;
		}
		return ignore;
	}

	#endregion
}
