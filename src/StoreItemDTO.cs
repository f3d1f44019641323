/*
 * Holds one store listing: item, price and stack size.
 */
using System;

[System.Serializable]
public class StoreItemDTO
{
    public int id;
    public int price;
    public int stack;
    public int itemId;
}
