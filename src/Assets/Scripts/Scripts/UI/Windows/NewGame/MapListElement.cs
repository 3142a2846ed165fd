/*
 * One entry in a map list, tied to a map number through Setup. It reads the map's name,
 * description, bought state and store price to decide which buy controls to show, and raises
 * OnMapClicked or OnBuyMapClicked for the list owner to handle. The info button fades the main
 * content out to reveal the description. The info and close buttons are offered only in English,
 * and which one shows follows the content's raycast state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapListElement : MonoBehaviour
{
	public delegate void OnMapSelectHandler(MapListElement sender);

	[SerializeField]
	private Image mapIcon;

	[SerializeField]
	private Text mapNameLabel;

	[SerializeField]
	private Text mapDescriptionLabel;

	[SerializeField]
	private Button mapButton;

	[SerializeField]
	private Button buyMapButton;

	[SerializeField]
	private Button lockButton;

	[SerializeField]
	private Button infoButton;

	[SerializeField]
	private Button closeInfoButton;

	[SerializeField]
	private Image priceTicket;

	[SerializeField]
	private Text priceLabel;

	[SerializeField]
	private CanvasGroup mainContentCanvasGroup;

	private const string chooseMapLocalizationKey = "ChooseMap";

	private const string buyMapLocalizationKey = "BuyMap";

	public int MapNumber { get; private set; }

	public event OnMapSelectHandler OnMapClicked;

	public event OnMapSelectHandler OnBuyMapClicked;

	private void Awake()
	{
		if (buyMapButton != null)
		{
			buyMapButton.onClick.AddListener(delegate
			{
				OnBuyMapButtonClicked();
			});
		}
		if (lockButton != null)
		{
			lockButton.onClick.AddListener(delegate
			{
				OnBuyMapButtonClicked();
			});
		}
		if (mapButton != null)
		{
			mapButton.onClick.AddListener(delegate
			{
				OnMapButtonClicked();
			});
		}
		if (infoButton != null)
		{
			infoButton.onClick.AddListener(delegate
			{
				OnInfoButtonClicked();
			});
		}
		if (closeInfoButton != null)
		{
			closeInfoButton.onClick.AddListener(delegate
			{
				OnCloseInfoButtonClicked();
			});
		}
	}

	private void OnEnable()
	{
		// Every re-enable returns instantly to the content view, with no fade.
		setMapDescriptionVisibility(false, false);
	}

	public void Setup(int mapNumber)
	{
		// MapNumber is set before Refresh because Refresh looks everything up by it.
		MapNumber = mapNumber;
		Refresh();
		MapData mapData = GlobalConsts.GetMapData(MapNumber);
		// When the map has no sprite name, the icon is left unchanged.
		if (!string.IsNullOrEmpty(mapData.MapSpriteName))
		{
			mapIcon.sprite = QuanovoAtlasesCollector.Instance.MapsLowAtlas.GetSpriteByName(mapData.MapSpriteName);
		}
	}

	public void Refresh()
	{
		MapData mapData = GlobalConsts.GetMapData(MapNumber);
		mapNameLabel.text = mapData.MapName;
		mapDescriptionLabel.text = mapData.MapDescription;
		// The buy and lock buttons both show only for unbought maps, and both raise
		// OnBuyMapClicked.
		buyMapButton.gameObject.SetActive(!mapData.IsBought);
		lockButton.gameObject.SetActive(!mapData.IsBought);
		priceLabel.text = Purchaser.Instance.GetPriceStringOfProduct(GlobalConsts.GetMapInAppID(MapNumber));
		// The price tag needs a non-empty price string and an unbought map.
		priceTicket.gameObject.SetActive(!string.IsNullOrEmpty(priceLabel.text) && !mapData.IsBought);
		refreshInfoButtons();
	}

	public void OnMapButtonClicked()
	{
		// A click counts only while the content is fully visible. For example, at alpha 0.6
		// partway through a fade, nothing is raised.
		if (mainContentCanvasGroup.alpha == 1f && this.OnMapClicked != null)
		{
			this.OnMapClicked(this);
		}
	}

	private void OnBuyMapButtonClicked()
	{
		if (this.OnBuyMapClicked != null)
		{
			this.OnBuyMapClicked(this);
		}
	}

	private void OnInfoButtonClicked()
	{
		setMapDescriptionVisibility(true);
	}

	private void OnCloseInfoButtonClicked()
	{
		setMapDescriptionVisibility(false);
	}

	private void setMapDescriptionVisibility(bool visible, bool animated = true)
	{
		if (mainContentCanvasGroup != null)
		{
			// Raycast blocking switches at once, even when the change is animated, and
			// refreshInfoButtons reads this flag rather than alpha.
			mainContentCanvasGroup.blocksRaycasts = !visible;
			float alpha = (visible ? 0f : 1f);
			if (animated)
			{
				// The fade takes 0.4 s, to 0 to show the description or to 1 to show the content.
				StartCoroutine(iTweenUI.FadeCanvasGroupToAlpha(mainContentCanvasGroup, alpha, 0.4f, this));
			}
			else
			{
				mainContentCanvasGroup.alpha = alpha;
			}
			refreshInfoButtons();
		}
	}

	private void refreshInfoButtons()
	{
		if (mainContentCanvasGroup != null)
		{
			bool isEnglish = false;
			if (GlobalPrefs.Language == Language.English)
			{
				isEnglish = true;
			}
			if (infoButton != null)
			{
				// Info shows while the content takes raycasts and close shows while it does not,
				// so at most one is active, and neither shows in other languages.
				infoButton.gameObject.SetActive(isEnglish && mainContentCanvasGroup.blocksRaycasts);
			}
			if (closeInfoButton != null)
			{
				closeInfoButton.gameObject.SetActive(isEnglish && !mainContentCanvasGroup.blocksRaycasts);
			}
		}
	}
}
