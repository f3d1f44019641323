/*
 * Holds how many of one item a user owns.
 */
using System;
using System.Net.WebSockets;

using System;

[System.Serializable]
public class UserItemDTO
{
    public int id;
    public int amount;
    public int itemId;
    public int userId;
}
