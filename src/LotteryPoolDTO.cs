/*
 * Holds one lottery pool with its level.
 */
using System;

[System.Serializable]
public class LotteryPoolDTO
{
    public int id;
    public int level;
}
