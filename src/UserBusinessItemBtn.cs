/*
 * Entry for one of the player's own offers; it stores the BusinessItemDTO given to InitBtn and
 * draws nothing from it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Hotfix;
using Model;
using UnityEngine.Networking;

public class UserBusinessItemBtn : MonoBehaviour
{
    public BusinessItemDTO data;    

    private void Awake()
    {
        InitBtn();
    }

    public void InitBtn()
    {
        
    }

    public void InitBtn(BusinessItemDTO data)
    {
        this.data = data;
    }
}
