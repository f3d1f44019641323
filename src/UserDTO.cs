/*
 * Holds a player's profile: company, level, experience, money, credit, stock, five node ids and
 * login details; the player's level decides which recipe products are shown.
 */
using System;

[Serializable]
public class UserDTO
{
    public int id;
    public string name;
    public string companyName;
    public int level;
    public int exp;
    public int money;
    public int credit;
    public int stock;
    public int node1Id;
    public int node2Id;
    public int node3Id;
    public int node4Id;
    public int node5Id;
    public string offlineInfo;
    public string lastLogin;
    public int accountId;
}
