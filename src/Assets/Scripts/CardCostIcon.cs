using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays card cost with visual effects.
/// </summary>
public class CardCostIcon : MonoBehaviour
{
	/// <summary>
	/// Coin image component.
	/// </summary>
	[SerializeField]
	private Image coinImage;

	/// <summary>
	/// The red glow image.
	/// </summary>
	[SerializeField]
	private Image redGlowImage;

	/// <summary>
	/// The image that displays cost of the card.
	/// </summary>
	[SerializeField]
	private Image valueIcon;

	/// <summary>
	/// Name pattern for sprites that displays card cost.
	/// </summary>
	const string coinValueSpriteName = "coin_value{0}";
	
	/// <summary>
	/// Setup the specified cost and state of card was color or not.
	/// </summary>
	/// <param name="cost">Coard cost.</param>
	/// <param name="unaffordable">If set to <c>true</c> unaffordable.</param>
	public void Setup(int cost, bool unaffordable)
	{
		if (this.coinImage != null)
		{
			// Cost 3 selects the sprite named "coin_value3".
			this.valueIcon.sprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName(string.Format(coinValueSpriteName, cost));
			// The red glow fades in over 0.4 s when the card is unaffordable, and out otherwise.
			if(unaffordable)
				StartCoroutine(iTweenUI.FadeInImage(redGlowImage, 0.4f, iTween.EaseType.linear));
			else
				StartCoroutine(iTweenUI.FadeOutImage(redGlowImage, 0.4f, iTween.EaseType.linear));
		}
	}
}
