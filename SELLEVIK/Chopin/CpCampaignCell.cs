/*
 * Shows one campaign or friend-invite entry with a title, a background image loaded by path and a
 * text field. Pressing the submit button raises the event that matches the data given to SetUp,
 * passing the field's current text.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace SELLEVIK.Chopin
{
  public class CpCampaignCell : CpApplicationUIBase
  {
    [SerializeField]
    Button submit_btn_var;

    public Image bgImage;
    public Text titleText;
    public Text msgText;

    [SerializeField]
    InputField input_field;

    /// <summary>
    /// Set only by the campaign overload of SetUp. A non-null value is what makes OnClickSubmit
    /// raise OnClickEvent.
    /// </summary>
    CampaignTable.CampaignData data_;

    FriendInviteTable.FriendInviteData fdata_;
    int campaign_id_;
    public event Action<CampaignTable.CampaignData, string> OnClickEvent;
    public event Action<FriendInviteTable.FriendInviteData, string> OnClickInviteEvent;

    void Update() {
    }

    /// <summary>
    /// Listeners are cleared before OnClickSubmit is added, so calling SetUp again on the same cell
    /// leaves one handler. The sprite arrives later through LoadSprite, and a null or empty result
    /// leaves the current background unchanged.
    /// </summary>
    public void SetUp(CampaignTable.CampaignData data) {
      data_ = data;
      campaign_id_ = data.CampaignId;
      SetTitleText(data.CampaignName);
      submit_btn_var.onClick.RemoveAllListeners();
      submit_btn_var.onClick.AddListener(OnClickSubmit);

      LoadSprite(data.ImgPath, (sps) =>
      {
        if (sps != null && sps.Length > 0)
        {
          bgImage.sprite = sps[0];
        }
      });
    }


    public void SetUp(FriendInviteTable.FriendInviteData data){
      fdata_ = data;
      // The invite id is stored in the same field as a campaign id, so CanmaignId returns
      // whichever id the last SetUp call stored.
      campaign_id_ = data.FriendInviteId;
      SetTitleText(data.Name);
      submit_btn_var.onClick.RemoveAllListeners();
      submit_btn_var.onClick.AddListener(OnClickSubmit);

      LoadSprite(data.ImgPath, (sps) =>
      {
        if (sps != null && sps.Length > 0)
        {
          bgImage.sprite = sps[0];
        }
      });
    }

    public void SetTitleText(string _str){
      titleText.text = _str;
    }
    public void SetMsgText(string _str){
    }

    /// <summary>
    /// The two checks are independent. If both SetUp overloads were called on this cell, both
    /// events fire, each with the same input text.
    /// </summary>
    void OnClickSubmit(){
      if (data_ != null) {
        if (OnClickEvent != null) {
          string friend_id = input_field.text;
          OnClickEvent(data_, friend_id);
        }
      }

      if (fdata_ != null) {
        if (OnClickInviteEvent != null) {
          string friend_id = input_field.text;
          OnClickInviteEvent(fdata_, friend_id);
        }
      }
    }
  
    public int CanmaignId{
      get{
        return campaign_id_;
      }
    }

    void OnDestroy()
    {
      submit_btn_var.onClick.RemoveAllListeners();
    }   
  }
}
