/*
 * Holds one lottery pool with its level.
 */
using System;
using System.Net.WebSockets;

using System;

[System.Serializable]
public class LotteryPoolDTO
{
    public int id;
    public int level;
}
