/*
 * Spawns a fixed number of arrow prefabs at a start point and loops them with iTween along a
 * two-point path bowed to one side, staggered so they spread along it. The loops never end by
 * themselves, so the caller keeps the returned list and passes it to StopAnimations to stop and
 * destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An arrow that runs from a region towards a target region (prefab "Troops/Move Arrow").
/// </summary>
public class MoveArrow : MonoBehaviour
{
    private const string moveArrowPrefabPath = "Troops/Move Arrow";
    private const int arrowsOnPath = 3;

    [SerializeField]
    private SpriteRenderer arrowSprite;

    public PlayerColor PlayerColor
    {
        set
        {
            arrowSprite.sprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("arrow_" + value);
        }
    }

    /// <summary>
    /// Arrows that loop one after another along a curve from the start to the target.
    /// </summary>
    public static List<MoveArrow> CreateMoveArrows(Vector3 startPosition, Vector3 targetPosition, float animationTime, PlayerColor playerColor)
    {
        // Perpendicular to the start-to-target direction and a fifth of its length: from (0,0) to
        // (10,0) the bend is (0,2), so the path passes through (5,2).
        Vector3 bend = new Vector3(startPosition.y - targetPosition.y, targetPosition.x - startPosition.x, 0f) / 5f;
        Vector3[] path = new Vector3[] { (startPosition + targetPosition) / 2f + bend, targetPosition };
        List<MoveArrow> arrows = new List<MoveArrow>();
        for (int i = 0; i < arrowsOnPath; i++)
        {
            MoveArrow arrow = Instantiate(Resources.Load<GameObject>(moveArrowPrefabPath), startPosition, Quaternion.identity).GetComponent<MoveArrow>();
            arrow.PlayerColor = playerColor;
            // With three arrows and an animationTime of 0.9, the delays are 0, 0.3 and 0.6
            // seconds.
            iTween.MoveTo(arrow.gameObject, iTween.Hash("path", path, "time", animationTime, "delay", i * animationTime / arrowsOnPath,
                "easetype", iTween.EaseType.linear, "orienttopath", true, "looptype", iTween.LoopType.loop));
            arrows.Add(arrow);
        }
        return arrows;
    }

    public static void StopAnimations(List<MoveArrow> moveArrows)
    {
        foreach (MoveArrow arrow in moveArrows)
        {
            iTween.Stop(arrow.gameObject);
            Destroy(arrow.gameObject);
        }
    }
}
