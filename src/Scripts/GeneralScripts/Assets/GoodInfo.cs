using System;
using System.Collections.Generic;

/// <summary>
/// An amount of one type of good.
/// </summary>
[Serializable]
public class GoodInfo
{
    public GoodType GoodType { get; set; }

    public int Amount { get; set; }

    public static bool IsGoodTypeBasic(GoodType goodType)
    {
        throw new NotImplementedException("issue 4");
    }

    public static int GetAmountOfGoodInCollection(List<GoodInfo> goods, GoodType goodType)
    {
        throw new NotImplementedException("issue 4");
    }

    public static int GetMaxAmountOfGoodInSetForGoodType(GoodType goodType)
    {
        throw new NotImplementedException("issue 4");
    }

    public static List<GoodInfo> GetOptimalTransformOfUniversalGoodsInGoodsCollection(List<GoodInfo> goods)
    {
        throw new NotImplementedException("issue 4");
    }

    public static List<GoodInfo> GetGoodsCollectionAfterOptimalTransfromOfUniversalGoods(List<GoodInfo> goods)
    {
        throw new NotImplementedException("issue 4");
    }

    public static int[] GetArrayOfAmountOfGoodsFromCollection(List<GoodInfo> goods, bool transformUniversalGoods)
    {
        throw new NotImplementedException("issue 4");
    }

    public static int GetIndexFromGoodType(GoodType goodType, bool includeUniversal)
    {
        throw new NotImplementedException("issue 4");
    }
}
