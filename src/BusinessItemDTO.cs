/*
 * Holds one trade offer between two users: item, amount and price.
 */
public class BusinessItemDTO
{
    public int id;
    public int user1Id;
    public int user2Id;
    public int itemId;
    public int amount;
    public int price;
}
