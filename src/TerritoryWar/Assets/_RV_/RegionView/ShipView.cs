using UnityEngine;

/// <summary>
/// A ship that carries troops over a water connection (prefab "Troops/Ship").
/// </summary>
public class ShipView : MonoBehaviour
{
    public delegate void OnShipAnimationEndedHandler(ShipView sender);

    public event OnShipAnimationEndedHandler OnShipAnimationEnded;

    public Vector3 StartPosition { get; private set; }

    public int PlayerId { get; private set; } = -1;

    public static ShipView AnimateShipBetweenPositions(PlayerColor playerColor, int playerId, Vector3 startPosition, Vector3 endPosition, OnShipAnimationEndedHandler onAnimationEnded)
    {
        throw new System.NotImplementedException("issue 5");
    }

    public void MakeAnimationBetweenPosition(Vector3 startPosition, Vector3 endPosition, float time)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
