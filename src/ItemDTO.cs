/*
 * Holds one item definition; the buttons use type to pick a category label and rarity 1 to 5 to
 * pick a display colour.
 */
using System;

[System.Serializable]
public class ItemDTO
{
    public int id;
    public string name;
    public string description;
    public string image;
    public int type; //1表示科技产品，2表示饮食产品
    //稀有度分1~5级：非常常见>>普通>>稀有>>史诗>>传说 
    public int rarity; 
    public int price;
}
