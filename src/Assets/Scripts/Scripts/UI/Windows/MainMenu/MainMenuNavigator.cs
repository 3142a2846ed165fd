/*
 * Routes between menu windows and is found by each window on the main camera. Every move runs one
 * coroutine that fades the source out fully and only then fades the target in. Forward moves
 * record the source as the target's previous window so its back button knows where to return, and
 * a null record means back goes to the main menu. Backward moves leave those records untouched, so
 * a chain of windows can be walked back step by step.
 */
using System.Collections;
using UnityEngine;

public class MainMenuNavigator : MonoBehaviour
{
	[SerializeField]
	private MainMenu mainMenu;

	[SerializeField]
	private ChatPanel chatPanel;

	[SerializeField]
	private MainMenuWindowTemplate settingsWindow;

	[SerializeField]
	private MainMenuWindowTemplate helpWindow;

	[SerializeField]
	private MainMenuWindowTemplate multiplayerRoomsWindow;

	public void BakToMainMenuFromWindow(MainMenuWindowTemplate window)
	{
		// Returning to the main menu does not change any previous-window links.
		StartCoroutine(makeTransitionBetweenWindows(window, mainMenu));
	}

	public void SwitchFromMainMenuToWindow(MainMenuWindowTemplate window)
	{
		// Clearing the link makes this window's back button return to the main menu instead of to
		// a window left over from an earlier path.
		window.SetPreviousWindow(null);
		StartCoroutine(makeTransitionBetweenWindows(mainMenu, window));
	}

	public void SwitchFromWindowToWindow(MainMenuWindowTemplate sourceWindow, MainMenuWindowTemplate targetWindow)
	{
		targetWindow.SetPreviousWindow(sourceWindow);
		StartCoroutine(makeTransitionBetweenWindows(sourceWindow, targetWindow));
	}

	public void BackFromWindowToWindow(MainMenuWindowTemplate sourceWindow, MainMenuWindowTemplate targetWindow)
	{
		// SetPreviousWindow is not called here, so the target keeps the link it got when it was
		// opened, and pressing back again keeps walking up the chain.
		StartCoroutine(makeTransitionBetweenWindows(sourceWindow, targetWindow));
	}

	public void SwitchToSettings(MainMenuWindowTemplate sourceWindow = null)
	{
		swtichToWindow(settingsWindow, sourceWindow);
	}

	public void SwitchToHelp(MainMenuWindowTemplate sourceWindow = null)
	{
		swtichToWindow(helpWindow, sourceWindow);
	}

	public void SwitchToMultiplayerRooms(MainMenuWindowTemplate sourceWindow = null)
	{
		swtichToWindow(multiplayerRoomsWindow, sourceWindow);
	}

	public void SetChatVisible(bool visible)
	{
		chatPanel.gameObject.SetActive(visible);
		if (visible)
		{
			chatPanel.CheckChatChannelIsAvailable();
		}
	}

	protected void swtichToWindow(MainMenuWindowTemplate targetWindow, MainMenuWindowTemplate sourceWindow = null)
	{
		// A plain reference check, so only an omitted source routes through the main menu; a
		// destroyed window that is still referenced counts as a source.
		if (object.ReferenceEquals(sourceWindow, null))
		{
			SwitchFromMainMenuToWindow(targetWindow);
		}
		else
		{
			SwitchFromWindowToWindow(sourceWindow, targetWindow);
		}
	}

	private IEnumerator makeTransitionBetweenWindows(MainMenuWindowTemplate sourceWindow, MainMenuWindowTemplate targetWindow)
	{
		// HideWindow and ShowWindow each skip a null window, so when one side is missing the other
		// side still animates.
		yield return StartCoroutine(MainMenuWindowTemplate.HideWindow(sourceWindow));
		yield return StartCoroutine(MainMenuWindowTemplate.ShowWindow(targetWindow));
	}
}
