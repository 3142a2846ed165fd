using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An arrow that runs from a region towards a target region (prefab "Troops/Move Arrow").
/// </summary>
public class MoveArrow : MonoBehaviour
{
    public PlayerColor PlayerColor
    {
        set
        {
            throw new System.NotImplementedException("issue 5");
        }
    }

    public static List<MoveArrow> CreateMoveArrows(Vector3 startPosition, Vector3 targetPosition, float animationTime, PlayerColor playerColor)
    {
        throw new System.NotImplementedException("issue 5");
    }

    public static void StopAnimations(List<MoveArrow> moveArrows)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
