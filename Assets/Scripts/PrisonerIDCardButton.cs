/*
 * Forwards the card-view toggle to the scene's PrisonerIDCard, finding it and caching it on first
 * use.
 */
using UnityEngine;

public class PrisonerIDCardButton : MonoBehaviour
{
    private PrisonerIDCard _prisonerIdCard;
    public void ChangeCardType()
    {
        //如果没有idcard脚本，那么就去查询是否有idcard脚本
        if (!_prisonerIdCard)
            _prisonerIdCard = FindObjectOfType<PrisonerIDCard>();

        _prisonerIdCard.ChangeCardType();
    }
}
