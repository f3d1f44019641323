/*
 * Holds one crafting recipe: two input items, the product and a success rate.
 */
using System;

[System.Serializable]
public class ComposeDTO
{
    public int id;
    public int item1Id;
    public int item2Id;
    public int productId;
    public int successRate;
}
