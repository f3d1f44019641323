/*
 * Holds one lottery entry: an item, its probability and its pool.
 */
using System;

[System.Serializable]
public class LotteryItemDTO
{
    public int id;
    public int probability;
    public int itemId;
    public int lotteryPoolId;
}
