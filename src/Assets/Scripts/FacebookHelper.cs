/*
 * Wraps the Facebook Unity SDK as a persistent singleton. Awake initializes the SDK, and LogIn
 * starts a read-permission login whose outcome arrives later in authCallBack. A successful login,
 * or a session the SDK already has at init, triggers two Graph API requests, one for the first
 * name and one for the email. The results are stored in FirstName and Email and announced through
 * events, so callers subscribe before calling LogIn. Every SDK call is gated on
 * IsFacebookFeatureAvailable, so on an unsupported platform the public methods return false or do
 * nothing.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections.Generic;

using ExitGames.Client.Photon;

public class FacebookHelper : MonoBehaviour
{
	private static FacebookHelper facebookHelperInstance = null;

	/// <summary>
	/// AddComponent runs Awake synchronously, so the instance is assigned and FB.Init has started
	/// before this getter returns.
	/// </summary>
	public static FacebookHelper FacebookHelperInstance {
		get {
			if (facebookHelperInstance == null) {
				GameObject go = new GameObject();
				go.name = "FacebookHelper";

				facebookHelperInstance = go.AddComponent<FacebookHelper>();
			}
			return facebookHelperInstance;
		}
	}

	/// <summary>
	/// Null when the SDK has no current token, for example before login.
	/// </summary>
	public string AccesToken {
		get {
			string accessToken = null;

			if (AccessToken.CurrentAccessToken != null) {
				accessToken = AccessToken.CurrentAccessToken.TokenString;
			}

			return accessToken;
		}
	}
	public string FirstName { get; private set; }
	public string Email { get; private set; }
	public bool IsFacebookFeatureAvailable {
		get {
			// True only when the SDK reports a current platform other than None; every SDK call in
			// this class is gated on it.
			bool isPlatfomrSuportedToFacebookOperations = (Facebook.Unity.Constants.CurrentPlatform != FacebookUnityPlatform.None);

			return isPlatfomrSuportedToFacebookOperations;
		}
	}
	public bool IsLoggedIn {
		get {
			return FB.IsLoggedIn;
		}
	}

	public delegate void OnUserLoggedToFacebookHandler(object sender, bool success, string accesToken, string errorMessage);
	public event OnUserLoggedToFacebookHandler OnUserLoggedToFacebook;

	public delegate void OnUserFirstNameRecivedHandler(object sender, string firstName);
	public event OnUserFirstNameRecivedHandler OnUserFirstNameRecived;

	public delegate void OnUserEmailRecivedHandler(object sender, string email);
	public event OnUserEmailRecivedHandler OnUserEmailRecived;

	void Awake()
	{
		// The first helper to wake becomes the instance and survives scene loads; any later one
		// destroys its own GameObject.
		if (facebookHelperInstance == null || facebookHelperInstance == this) {
			facebookHelperInstance = this;

			FirstName = null;
			Email = null;

			if (IsFacebookFeatureAvailable) {
				// facebookInit runs once the SDK has finished initializing; OnHide receives the
				// SDK's visibility changes.
				FB.Init(facebookInit, OnHide);
			}

			DontDestroyOnLoad(gameObject);
		} else if (facebookHelperInstance != this) {
			Destroy(gameObject);
		}
	}

	#region Public methods

	/// <summary>
	/// Returns true only when a login request was actually sent; the outcome comes later through
	/// OnUserLoggedToFacebook. When the feature is unavailable or the user is already logged in, it
	/// returns false and the event does not fire.
	/// </summary>
	public bool LogIn()
	{
		bool isOperationAvailable = false;

		if (IsFacebookFeatureAvailable && !FB.IsLoggedIn) {
			List<string> permissions = new List<string>();
			permissions.Add("public_profile");
			permissions.Add("email");
			FB.LogInWithReadPermissions(permissions, authCallBack);

			isOperationAvailable = true;
		}

		return isOperationAvailable;
	}

	public void LogOut()
	{
		if (IsLoggedIn) {
			FB.LogOut();
		}
	}

	public bool Share(string linkName, string linkCaption, string linkDescription, string linkURL, string pictureURL)
	{
		bool isOperationAvailable = false;

		if (IsFacebookFeatureAvailable) {			
			// new Uri throws if linkURL or pictureURL is null or not an absolute URI. A true
			// return means only that the dialog was requested; the outcome is only logged in
			// shareCallBack.
			FB.FeedShare(string.Empty, new Uri(linkURL), linkName, linkCaption, linkDescription, new Uri(pictureURL),
			             string.Empty, shareCallBack);

			isOperationAvailable = true;
		}

		return isOperationAvailable;
	}

	#endregion

	#region Private methods

	private void facebookInit()
	{
		// Check if a user is logged in
		if (FB.IsLoggedIn) {
			Debug.Log("User is logged to facebook already");

			// A session restored during init fetches profile data without going through LogIn, so
			// OnUserLoggedToFacebook is not raised on this path.
			FB.API("/me?fields=first_name", Facebook.Unity.HttpMethod.GET, OnUsernameRecived);
			FB.API("/me?fields=email", Facebook.Unity.HttpMethod.GET, OnEmailRecived);
		} else {
		}
	}

	private void OnHide(bool isGameShown)
	{
		if (!isGameShown) {
		} else {
		}
	}

	private void authCallBack(IResult result)
	{
		//in case you called LogInWithReadPermissions you can now call a graph query 
		//using me/permissions to check the read permissions at any point
		bool success = false;

		string errorMessage = null;

		// A result with no error but no login afterwards is treated as the user cancelling. The
		// event fires on every path, carrying whatever AccesToken returns at that moment.
		if (string.IsNullOrEmpty(result.Error)) {
			success = FB.IsLoggedIn;

			if (success) {
				Debug.Log("User is logged to facebook");

				// The two fields are requested separately, so their callbacks may arrive in either
				// order.
				FB.API("/me?fields=first_name", Facebook.Unity.HttpMethod.GET, OnUsernameRecived);
				FB.API("/me?fields=email", Facebook.Unity.HttpMethod.GET, OnEmailRecived);
			} else {
				Debug.Log("User is NOT logged to facebook after logging try. Probably user canceled operation.");

				errorMessage = "Operation failure: User has canceled log-in request.";
			}
		} else {
			errorMessage = result.Error;
			// error
			Debug.Log("Error during logging to facebook: " + result.Error);
		}

		if (OnUserLoggedToFacebook != null) {
			OnUserLoggedToFacebook(this, success, AccesToken, errorMessage);
		}
	}

	private void shareCallBack(IShareResult result)
	{		
		string errorMessage = null;

		if (string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Share success.");

		} else {
			errorMessage = result.Error;

			Debug.Log("Error during shareing content to facebook: " + errorMessage);
		}
	}

	#region Getting facebook profile

	private void OnUsernameRecived(IResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			FirstName = (string)result.ResultDictionary["first_name"];

			Debug.Log("Facebook Username recived: " + FirstName);

			if (OnUserFirstNameRecived != null) {
				OnUserFirstNameRecived(this, FirstName);
			}
		}
		else
		{
			Debug.Log("Request username Error: " + result.Error);
		}
	}

	private void OnEmailRecived(IResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			object emailValue;

			// The email key is absent when the user has no email or declined the permission; Email
			// then keeps its previous value (null from Awake) and no event fires.
			if (result.ResultDictionary.TryGetValue("email", out emailValue))
			{
				Email = (string)emailValue;

				Debug.Log("Facebook User email: " + Email);

				if (OnUserEmailRecived != null) {
					OnUserEmailRecived(this, Email);
				}
			}
			else
			{
				Debug.Log("User has no email, or not grant email premission to this app.");
			}
		}
		else
		{
			Debug.Log("Request username Error: " + result.Error);
		}
	}

	#endregion

	#endregion
}
