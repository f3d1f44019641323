/*
 * Holds how many of one item a user owns.
 */
using System;

[System.Serializable]
public class UserItemDTO
{
    public int id;
    public int amount;
    public int itemId;
    public int userId;
}
