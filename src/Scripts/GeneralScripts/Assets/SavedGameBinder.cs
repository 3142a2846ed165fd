using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Lets the binary formatter read back only what a saved game and a turn are made of: their own classes,
/// the game's enums, primitives and strings, and arrays and lists of these. Any other type is refused.
/// </summary>
public sealed class SavedGameBinder : SerializationBinder
{
    private static readonly Type[] savedTypes = { typeof(ComplexGameInfo), typeof(ComplexGameInfo.RegionInfo), typeof(PlayerInfo),
        typeof(PlayerGameResult), typeof(GoodInfo), typeof(ComplexPlayerTurnInfo), typeof(MoveInfo), typeof(ActionInfo), typeof(ActionData) };

    public override Type BindToType(string assemblyName, string typeName)
    {
        // An unknown type gives null here and is refused below.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        Type element = type;
        // Nested arrays and lists are unwrapped: List<PlayerInfo[]> checks PlayerInfo. Other
        // generics, such as Dictionary, are refused.
        while (element != null && (element.IsArray || element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)))
        {
            element = element.IsArray ? element.GetElementType() : element.GetGenericArguments()[0];
        }
        bool saved = element != null && (element.IsPrimitive || element == typeof(string)
            || element.IsEnum && element.Assembly == typeof(ComplexGameInfo).Assembly || Array.IndexOf(savedTypes, element) >= 0);
        if (!saved)
        {
            throw new SerializationException("Not a part of a saved game: " + typeName);
        }
        return type;
    }
}
