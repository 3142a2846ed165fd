using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is for handling multiple flags inside the city. Each city can have several flags associated to the number
/// of the level of the city. Each flag is represented by one [25,25] sprite.
/// </summary>
public class CityFlags : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private List<SpriteRenderer> flags;
    #endregion

    #region Public Methods
    /// <summary>
    /// Setup the flags with the given color and amount.
    /// </summary>
    /// <param name="color">Color.</param>
    /// <param name="amount">Amount.</param>
    public void Setup(Color color, int amount)
    {
        // Flags past amount are disabled. Amount 0 hides them all, and an amount above the list
        // size shows them all. For example, with 4 flags and amount 2, the first two are tinted
        // and the last two are hidden.
        for (int i = 0; i < flags.Count; i++)
        {
            if (i < amount)
            {
                flags[i].enabled = true;
                flags[i].color = color;
            }
            else
            {
                flags[i].enabled = false;
            }            
        } 
    }
    #endregion
}
