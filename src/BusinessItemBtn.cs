/*
 * Market trade-offer entry that stores the BusinessItemDTO passed to InitBtn and draws nothing
 * from it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Hotfix;
using Model;
using UnityEngine.Networking;

public class BusinessItemBtn : MonoBehaviour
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
