/*
 * Presents a continent on the map: it links the Continent component on the same object and fades a
 * child glow sprite in or out on request.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ContinentView : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer glow;

	[SerializeField]
	private Continent continentModel;
	public Continent ContinentModel {
		get { return continentModel; }
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void SetGlow(bool visible, Color color)
	{
		if (glow != null) {
			StartCoroutine (Glow.FadeSpriteToColor (glow, visible, color, this, 0.15f));
		} else {
			Debug.LogError ("Brak przypisanego obiektu Glow.");
		}
	}

	/// <summary>
	/// Editor hook that relinks the model on every validation and searches for a child named Glow
	/// only when no glow is assigned yet.
	/// </summary>
	void OnValidate()
	{
		continentModel = gameObject.GetComponent<Continent> ();

		if (glow == null) {
			Transform glowObject = transform.Find ("Glow");
			if (glowObject != null) {
				glow = glowObject.GetComponent<SpriteRenderer> ();
			}
		}
	}
}
