using UnityEngine;

/// <summary>
/// Represents the flag of a city on the map of a match. This city flag is inside the city and is only display when city
/// is at first level.
/// </summary>
public class CityFlag : MonoBehaviour
{
    #region Private Fields
    protected SpriteRenderer spriteRenderer;
    protected Animator animator;
    protected PlayerColor playerColor;
    #endregion

    #region Properties
    public PlayerColor PlayerColor
    {
        get
        {
            return playerColor;
        }
        set
        {
            playerColor = value;
            // Before Awake the renderer is null, so only the value is stored. Awake then replaces
            // it with a random color.
            if (spriteRenderer != null)
            {
                spriteRenderer.color = GlobalConsts.GetColorFromPlayerColor(playerColor);
            }
        }
    }
    #endregion

    #region Unity methods
    protected void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        if (animator != null)
        {
            //Play each flag animation starting at a random frame
            float randomNormalizedStartTime = Random.value;
            // Replays the current state of layer 0 from a random normalized time between 0 and 1,
            // so neighbouring flags wave out of step.
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            animator.Play(stateInfo.shortNameHash, 0, randomNormalizedStartTime);
        }

        // Random start color from indices 0 to 4; the integer overload of Range excludes 5.
        this.PlayerColor = PlayerInfo.GetPlayerColorFromIndex(Random.Range(0, 5));
    }
    #endregion
}
