/*
 * Base behaviour for menu windows that fade in and out through their CanvasGroup. Awake caches the
 * group and the navigator found on the main camera, then binds whichever standard buttons are
 * assigned. The navigation helpers pass requests to that navigator and use previousWindow, which
 * the navigator sets, to decide where back leads. Every frame, Update turns Escape and Return into
 * presses of the back and confirm buttons, unless a loading or other pop-up is visible or an input
 * field has focus. The purchase helpers show the loading pop-up and close it again from the
 * purchase callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MainMenuWindowTemplate : MonoBehaviour
{
	[SerializeField]
	protected Button restoreInAppsButton;

	[SerializeField]
	protected Button settingsButton;

	[SerializeField]
	protected Button backButton;

	[SerializeField]
	protected Button confirmButton;

	[SerializeField]
	protected MainMenuWindowTemplate settingsWindow;

	/// <summary>
	/// Subclasses can clear this so that Return no longer presses the confirm button.
	/// </summary>
	protected bool confirmationByEnterOn = true;

	protected MainMenuWindowTemplate previousWindow;

	protected CanvasGroup windowCanvasGroup;

	protected MainMenuNavigator mainMenuNavigator;

	public static IEnumerator HideWindow(MainMenuWindowTemplate windowToHide)
	{
		if (windowToHide != null)
		{
			// Input is cut off before the 0.2 s fade-out starts, so clicks during the fade cannot
			// start another transition. The object is deactivated only once the fade has finished.
			windowToHide.windowCanvasGroup.interactable = false;
			windowToHide.windowCanvasGroup.blocksRaycasts = false;
			yield return windowToHide.StartCoroutine(iTweenUI.FadeOutCanvasGroup(windowToHide.windowCanvasGroup, 0.2f, windowToHide));
			windowToHide.gameObject.SetActive(false);
		}
	}

	public static IEnumerator ShowWindow(MainMenuWindowTemplate windowToShow)
	{
		if (windowToShow != null)
		{
			// A coroutine cannot run on an inactive object, so the window is activated first, then
			// input is restored, then it fades in.
			windowToShow.gameObject.SetActive(true);
			windowToShow.windowCanvasGroup.interactable = true;
			windowToShow.windowCanvasGroup.blocksRaycasts = true;
			yield return windowToShow.StartCoroutine(iTweenUI.FadeInCanvasGroup(windowToShow.windowCanvasGroup, 0.2f, windowToShow));
		}
	}

	protected void Awake()
	{
		windowCanvasGroup = GetComponent<CanvasGroup>();
		// Camera.main must exist at this point. If the camera lacks a MainMenuNavigator this stays
		// null, and the navigation helpers then do nothing.
		mainMenuNavigator = Camera.main.GetComponent<MainMenuNavigator>();
		if (!object.ReferenceEquals(restoreInAppsButton, null))
		{
			restoreInAppsButton.onClick.AddListener(delegate
			{
				OnRestoreInAppsButtonClicked();
			});
		}
		if (!object.ReferenceEquals(backButton, null))
		{
			backButton.onClick.AddListener(delegate
			{
				OnBackButtonClicked();
			});
		}
		if (!object.ReferenceEquals(settingsButton, null))
		{
			settingsButton.onClick.AddListener(delegate
			{
				OnSettingsButtonClicked();
			});
			// A settings button is hidden when there is no settings window for it to open.
			settingsButton.gameObject.SetActive(settingsWindow != null);
		}
		if (!object.ReferenceEquals(confirmButton, null))
		{
			confirmButton.onClick.AddListener(delegate
			{
				OnConfirmButtonClicked();
			});
		}
	}

	protected void Start()
	{
	}

	protected void OnEnable()
	{
		if (!object.ReferenceEquals(restoreInAppsButton, null))
		{
			bool flag = false;
			// Without a Purchaser instance the restore button stays hidden.
			if (Purchaser.Instance != null)
			{
				flag = Purchaser.Instance.IsRestoreOptionAvailable();
			}
			restoreInAppsButton.gameObject.SetActive(flag);
		}
	}

	protected void Update()
	{
		// All keyboard handling is suspended while the loading pop-up is shown.
		if (LoadingPopUpWindow.Instance.IsVisbile)
		{
			return;
		}
		PopUpWindow popUpWindow = null;
		// At most one pop-up is picked, in this order of priority. When one is picked, input field
		// focus is not looked at.
		if (PopUpWindowWithMessage.Instance.IsVisbile)
		{
			popUpWindow = PopUpWindowWithMessage.Instance;
		}
		else if (InputPopUpWindow.Instance.IsVisbile)
		{
			popUpWindow = InputPopUpWindow.Instance;
		}
		else if (ColorSelectionPopUp.Instance.IsVisbile)
		{
			popUpWindow = ColorSelectionPopUp.Instance;
		}
		InputField inputField = null;
		if (object.ReferenceEquals(popUpWindow, null))
		{
			GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
			if (currentSelectedGameObject != null)
			{
				inputField = currentSelectedGameObject.GetComponent<InputField>();
			}
		}
		// Escape closes the pop-up if there is one, otherwise drops focus from a selected input
		// field, otherwise presses back. For example, pressing Escape while typing only deselects
		// the field, and a second press goes back.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (object.ReferenceEquals(popUpWindow, null))
			{
				if (object.ReferenceEquals(inputField, null))
				{
					forceToClickOnButton(backButton);
				}
				else
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
			else
			{
				popUpWindow.Close();
			}
		}
		else if (confirmationByEnterOn && object.ReferenceEquals(popUpWindow, null) && object.ReferenceEquals(inputField, null) && Input.GetKeyDown(KeyCode.Return))
		{
			// Return presses confirm only when there is no pop-up and no focused input field, so
			// Enter inside a field does not submit the window.
			forceToClickOnButton(confirmButton);
		}
	}

	protected void OnDisable()
	{
	}

	protected void OnDestroy()
	{
	}

	public void SetPreviousWindow(MainMenuWindowTemplate previousWindow)
	{
		this.previousWindow = previousWindow;
	}

	protected void switchToWindow(MainMenuWindowTemplate targetWindow)
	{
		// When the target is the window this one came from, the link is cleared so the two windows
		// do not point back at each other in a loop; the navigator then sets the target's link to
		// this window.
		if (object.ReferenceEquals(previousWindow, targetWindow))
		{
			previousWindow = null;
		}
		if (mainMenuNavigator != null)
		{
			mainMenuNavigator.SwitchFromWindowToWindow(this, targetWindow);
		}
	}

	protected void BackToPreviousWindow()
	{
		// A null link means this window was opened from the main menu.
		if (previousWindow == null)
		{
			backToMainMenu();
		}
		else
		{
			backToWindow(previousWindow);
		}
	}

	protected void backToWindow(MainMenuWindowTemplate targetWindow)
	{
		if (mainMenuNavigator != null)
		{
			mainMenuNavigator.BackFromWindowToWindow(this, targetWindow);
		}
	}

	protected void backToMainMenu()
	{
		if (mainMenuNavigator != null)
		{
			mainMenuNavigator.BakToMainMenuFromWindow(this);
		}
	}

	protected void OnRestoreInAppsButtonClicked()
	{
		// Availability is checked again on click, not only when OnEnable showed the button.
		if (Purchaser.Instance.IsRestoreOptionAvailable())
		{
			System.Action<bool> restoreResultHandler = delegate
			{
				// The loading pop-up closes whatever the restore result is.
				LoadingPopUpWindow.Instance.Close();
			};
			LoadingPopUpWindow.Instance.Show();
			Purchaser.Instance.RestorePurchases(restoreResultHandler);
		}
	}

	protected void OnSettingsButtonClicked()
	{
		if (settingsWindow != null)
		{
			switchToWindow(settingsWindow);
		}
	}

	protected virtual void OnConfirmButtonClicked()
	{
	}

	protected virtual void OnBackButtonClicked()
	{
		BackToPreviousWindow();
	}

	protected void BuyMap(int mapNumber)
	{
		LoadingPopUpWindow.Instance.Show();
		Purchaser.Instance.BuyMap(mapNumber, OnPurchaseResult);
	}

	protected void BuyMountainsExpansion()
	{
		LoadingPopUpWindow.Instance.Show();
		Purchaser.Instance.BuyMountainsExpansion(OnPurchaseResult);
	}

	protected void OnPurchaseResult(PurchaseResult purchaseResult, string resultDescription)
	{
		// The loading pop-up opened by BuyMap or BuyMountainsExpansion is closed first. A message
		// appears only when the purchaser supplies a non-empty description.
		LoadingPopUpWindow.Instance.Close();
		if (!string.IsNullOrEmpty(resultDescription))
		{
			PopUpWindowWithMessage.Instance.Show(resultDescription, null);
		}
	}

	protected IEnumerator autofocusOnInputField(InputField inputField)
	{
		// Selection waits until the end of the frame and happens only on standalone platforms.
		yield return new WaitForEndOfFrame();
		if (PlatformVerifier.IsStandalonePlatform())
		{
			inputField.Select();
		}
	}

	protected void forceToClickOnButton(Button button)
	{
		// Missing or non-interactable buttons are ignored, so a key cannot trigger an action the
		// user could not click. The synthetic pointer event runs the button's usual onClick
		// listeners.
		if (button != null && button.interactable)
		{
			PointerEventData eventData = new PointerEventData(null);
			button.OnPointerClick(eventData);
		}
	}
}
