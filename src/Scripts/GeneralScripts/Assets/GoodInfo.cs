using System;
using System.Collections.Generic;

/// <summary>
/// An amount of one type of good. A basic good scores one victory point a piece up to its full set;
/// universal goods are turned into the basic types where they score most.
/// </summary>
[Serializable]
public class GoodInfo
{
    // The full set of each type, indexed by GetIndexFromGoodType(type, true).
    private static readonly int[] maxAmountsInSet = { 0, 3, 4, 5 };

    public GoodType GoodType { get; set; }

    public int Amount { get; set; }

    public static bool IsGoodTypeBasic(GoodType goodType)
    {
        return goodType != GoodType.Universal;
    }

    public static int GetAmountOfGoodInCollection(List<GoodInfo> goods, GoodType goodType)
    {
        return GetArrayOfAmountOfGoodsFromCollection(goods, false)[GetIndexFromGoodType(goodType, true)];
    }

    public static int GetMaxAmountOfGoodInSetForGoodType(GoodType goodType)
    {
        return maxAmountsInSet[GetIndexFromGoodType(goodType, true)];
    }

    public static List<GoodInfo> GetOptimalTransformOfUniversalGoodsInGoodsCollection(List<GoodInfo> goods)
    {
        int[] amounts = GetArrayOfAmountOfGoodsFromCollection(goods, false);
        int[] transformed = new int[amounts.Length];
        for (int i = 1; i < amounts.Length; i++)
        {
            transformed[i] = Math.Min(amounts[0], Math.Max(0, maxAmountsInSet[i] - amounts[i]));
            amounts[0] -= transformed[i];
        }
        // With every set full, the rest scores nothing whatever it becomes.
        transformed[1] += amounts[0];

        return toCollection(transformed);
    }

    public static List<GoodInfo> GetGoodsCollectionAfterOptimalTransfromOfUniversalGoods(List<GoodInfo> goods)
    {
        int[] amounts = GetArrayOfAmountOfGoodsFromCollection(goods, false);
        amounts[0] = 0;
        foreach (GoodInfo good in GetOptimalTransformOfUniversalGoodsInGoodsCollection(goods))
        {
            amounts[GetIndexFromGoodType(good.GoodType, true)] += good.Amount;
        }

        return toCollection(amounts);
    }

    public static int[] GetArrayOfAmountOfGoodsFromCollection(List<GoodInfo> goods, bool transformUniversalGoods)
    {
        int[] amounts = new int[maxAmountsInSet.Length];
        if (goods != null)
        {
            foreach (GoodInfo good in goods)
            {
                amounts[GetIndexFromGoodType(good.GoodType, true)] += good.Amount;
            }
        }

        return amounts;
    }

    public static int GetIndexFromGoodType(GoodType goodType, bool includeUniversal)
    {
        return (int)goodType;
    }

    private static List<GoodInfo> toCollection(int[] amounts)
    {
        List<GoodInfo> goods = new List<GoodInfo>();
        for (int i = 0; i < amounts.Length; i++)
        {
            if (amounts[i] > 0)
            {
                goods.Add(new GoodInfo { GoodType = (GoodType)i, Amount = amounts[i] });
            }
        }

        return goods;
    }
}
