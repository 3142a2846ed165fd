/*
 * Spawns a ship sprite at a start point, moves it to an end point with iTween, tells the caller
 * when it arrives, then destroys it. The static factory loads the prefab, sets the player id and
 * the colour sprite, and subscribes the callback before starting the move, so the arrival event
 * reaches it.
 */
using UnityEngine;

/// <summary>
/// A ship that carries troops over a water connection (prefab "Troops/Ship").
/// </summary>
public class ShipView : MonoBehaviour
{
    public delegate void OnShipAnimationEndedHandler(ShipView sender);

    public event OnShipAnimationEndedHandler OnShipAnimationEnded;

    private const string shipPrefabPath = "Troops/Ship";

    [SerializeField]
    private SpriteRenderer shipSprite;

    public Vector3 StartPosition { get; private set; }

    /// <summary>
    /// Stays -1 until AnimateShipBetweenPositions sets it.
    /// </summary>
    public int PlayerId { get; private set; } = -1;

    public static ShipView AnimateShipBetweenPositions(PlayerColor playerColor, int playerId, Vector3 startPosition, Vector3 endPosition, OnShipAnimationEndedHandler onAnimationEnded)
    {
        ShipView ship = Instantiate(Resources.Load<GameObject>(shipPrefabPath), startPosition, Quaternion.identity).GetComponent<ShipView>();
        ship.PlayerId = playerId;
        ship.shipSprite.sprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ship_" + playerColor);
        ship.OnShipAnimationEnded += onAnimationEnded;
        ship.MakeAnimationBetweenPosition(startPosition, endPosition, 1.2f);
        return ship;
    }

    public void MakeAnimationBetweenPosition(Vector3 startPosition, Vector3 endPosition, float time)
    {
        // Kept because transform.position changes during the tween, so handlers can still learn
        // where the trip began.
        StartPosition = startPosition;
        transform.position = startPosition;
        // iTween calls "onShipArrived" by name on completion, so renaming that private method
        // stops the callback without any error.
        iTween.MoveTo(gameObject, iTween.Hash("position", endPosition, "time", time, "oncomplete", "onShipArrived"));
    }

    private void onShipArrived()
    {
        if (OnShipAnimationEnded != null)
        {
            OnShipAnimationEnded(this);
        }
        // Destroyed only after the event, so handlers can still read PlayerId and StartPosition
        // from the sender.
        Destroy(gameObject);
    }
}
