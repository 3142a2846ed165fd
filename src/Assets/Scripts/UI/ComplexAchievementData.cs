using UnityEngine;

/// <summary>
/// What is shown of an achievement.
/// </summary>
public struct ComplexAchievementData
{
    public string ID;
    public string Title;
    public string Description;
    public bool Unlocked;
    public Sprite IconSprite;
    public Sprite IconLockedSprite;
}
