/*
 * Base for UI panels that slide along one screen edge between an on-screen and an off-screen
 * anchored position. Start caches the RectTransform and computes both positions, which every
 * positioning call here needs. Subclasses then snap the panel with setPanelPosition or slide it
 * with the animation methods, which run iTweenUI tweens in coroutines. IsVisbile holds the target
 * state, while IsAnimating reports whether a slide is running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EdgePinedPanel : MonoBehaviour {
	protected enum PinedEdge { Up, Bottom, Left, Right };

	[SerializeField]
	protected PinedEdge pinedEdge;

	[SerializeField]
	protected Image screenShade;

	protected Vector2 hiddenPosition;
	protected Vector2 visiblePosition = Vector2.zero;
	protected RectTransform panelRectTransform;
	public virtual bool IsVisbile { get; protected set; }
	public bool IsAnimating { get; private set; }

	protected virtual void Start () 
	{
		panelRectTransform = GetComponent<RectTransform>();
		recalculatePinedPositions ();

		IsVisbile = true;
	}

	/// <summary>
	/// Keeps the current coordinate across the edge and offsets by the panel's own size along it;
	/// e.g. Up with x 20 and height 100 gives hidden (20,100) and visible (20,0).
	/// </summary>
	protected virtual void recalculatePinedPositions() {
		switch (pinedEdge) {
		case PinedEdge.Up:
			hiddenPosition = new Vector2 (panelRectTransform.anchoredPosition.x, panelRectTransform.rect.height);
			visiblePosition = new Vector2 (panelRectTransform.anchoredPosition.x, 0);
			break;
		case PinedEdge.Bottom:
			hiddenPosition = new Vector2 (panelRectTransform.anchoredPosition.x, -panelRectTransform.rect.height);
			visiblePosition = new Vector2 (panelRectTransform.anchoredPosition.x, 0);
			break;
		case PinedEdge.Left:
			hiddenPosition = new Vector2 (-panelRectTransform.rect.width, panelRectTransform.anchoredPosition.y);
			visiblePosition = new Vector2 (0, panelRectTransform.anchoredPosition.y);
			break;
		case PinedEdge.Right:
			hiddenPosition = new Vector2 (panelRectTransform.rect.width, panelRectTransform.anchoredPosition.y);
			visiblePosition = new Vector2 (0, panelRectTransform.anchoredPosition.y);
			break;
		}
	}

	protected void setPanelPosition(bool visible) {
		// Stops any running move tween so it cannot drag the panel away from the snapped position.
		iTween.Stop(gameObject,"move");

		IsVisbile = visible;
		panelRectTransform.anchoredPosition = visible ? visiblePosition : hiddenPosition;
	}

	protected void startPanelVisibleAnimation(bool show) {
		// IsVisbile changes at once, before the 0.7 s slide ends; the shade fades alongside it to
		// about 0.3 alpha or to 0.
		IsVisbile = show;
		startPanelVisibleAnimationToAnchoredPosition (show ? visiblePosition : hiddenPosition, 0.7f);

		if (screenShade != null) {
			StartCoroutine(iTweenUI.FadeImageToAlpha(screenShade, show ? 0.29803923f : 0.0f, 0.7f, iTween.EaseType.linear));
		}
	}

	protected void startPanelVisibleAnimationToAnchoredPosition(Vector2 targetPosition, float animationDuration = 0.7f)
	{
		StartCoroutine (makePanelVisibleAnimationToAnchoredPosition (targetPosition, animationDuration));
	}

	protected IEnumerator makePanelVisibleAnimationToAnchoredPosition(Vector2 targetPosition, float animationDuration = 0.7f)
	{
		IsAnimating = true;
		yield return StartCoroutine (iTweenUI.MoveRectTransformToAnchoredPosition (panelRectTransform, targetPosition, animationDuration, this, iTween.EaseType.easeInOutCubic));
		IsAnimating = false;
	}
}
