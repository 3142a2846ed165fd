using UnityEngine;

/// <summary>
/// The current player's goods in the HUD.
/// </summary>
public class GoodsPanel : MonoBehaviour
{
}
