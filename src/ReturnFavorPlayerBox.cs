using UnityEngine;

/// <summary>
/// One Facebook friend in the return-favor (or ask) list: name, picture and the fuel and power
/// boost checkboxes that pick the friends SocialRewardsPane sends to. After a send the sent text
/// of the checked boxes shows, so they are not picked again.
/// </summary>
public class ReturnFavorPlayerBox : MonoBehaviour
{
    /// <summary>
    /// What the pane is sending now: fuel when true, power boost when false.
    /// </summary>
    public static bool isSendingfuel;

    public string playerId;
    public bool isRequester;

    public SpritableTextMeshPro nameLabel;
    public Renderer picture;
    public MenuButton sendFuelBtn;
    public MenuButton sendPowerBoostBtn;
    public GameObject sendFuelCheckbox;
    public GameObject fuelSentTxt;
    public GameObject sendPowerBoostCheckbox;
    public GameObject powerBoostSentTxt;

    public void Init()
    {
        sendFuelCheckbox.SetActive(false);
        fuelSentTxt.SetActive(false);
        sendPowerBoostCheckbox.SetActive(false);
        powerBoostSentTxt.SetActive(false);
        SocialMedia.itemWasSend += ItemWasSent;
    }

    void OnDestroy()
    {
        SocialMedia.itemWasSend -= ItemWasSent;
    }

    public void SetPlayerName(string playerName)
    {
        nameLabel.SetText(playerName);
    }

    public void SetPlayerPicture(Texture2D tex)
    {
        picture.material.mainTexture = tex;
    }

    public void ForceFuelCheck(bool check)
    {
        sendFuelCheckbox.SetActive(check);
    }

    public void ForcePowerBoostCheck(bool check)
    {
        sendPowerBoostCheckbox.SetActive(check);
    }

    // Button actions, called by name.
    void SendFuelAction()
    {
        sendFuelCheckbox.SetActive(!sendFuelCheckbox.activeSelf);
        SocialRewardsPane.instance.CheckIfAllCheckboxes(true);
    }

    void SendPowerBoostAction()
    {
        sendPowerBoostCheckbox.SetActive(!sendPowerBoostCheckbox.activeSelf);
        SocialRewardsPane.instance.CheckIfAllCheckboxes(false);
    }

    private void ItemWasSent(string url)
    {
        if (isSendingfuel)
        {
            if (sendFuelCheckbox.activeSelf) fuelSentTxt.SetActive(true);
        }
        else if (sendPowerBoostCheckbox.activeSelf)
        {
            powerBoostSentTxt.SetActive(true);
        }
    }
}
