/*
 * Four static lottery arrays, each holding the same five item IDs in the same order.
 */
using UnityEngine;

public static class GameData
{
    public static readonly int[] LotteryItems1 = { 1048, 1049, 1046, 1047, 1071 };

    public static readonly int[] LotteryItems2 = { 1048, 1049, 1046, 1047, 1071 };

    public static readonly int[] LotteryItems3 = { 1048, 1049, 1046, 1047, 1071 };

    public static readonly int[] LotteryItems4 = { 1048, 1049, 1046, 1047, 1071 };
}
