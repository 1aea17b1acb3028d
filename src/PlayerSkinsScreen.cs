/*
 * Skin picker screen that builds one PlayerSkinIcon per skin from ViewSettings on every show,
 * reusing tiles from earlier shows and instantiating only the extra ones. Clicking a tile saves
 * the skin into GameData, moves the selection highlight and applies the skin to the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSkinsScreen : ScreenBase
{
    #region Serialized Fields
    [SerializeField] GameObject playerSkinIconPrefab = null;
    [SerializeField] GameObject playerSkinIconsRoot = null;
    [SerializeField] ViewSettings viewSettings = null;
    #endregion

    #region Private Fields
    List<PlayerSkinIcon> playerSkinIcons = new List<PlayerSkinIcon>();
    #endregion

    #region screen base methods
    protected override void AfterShow()
    {
        SetupIcons();
    }
    #endregion

    #region Public Methods
    public void OnBackBtnClick()
    {
        Hide();
    }
    #endregion

    #region Private Methods
    private void OnSkinIconClick(EPlayerSkin skinType)
    {
        Debug.LogFormat("[PlayerSkinsScreen] OnSkinIconClick: {0}", skinType.ToString());
        GameData.Instance.PlayerSkin = skinType;
        GameData.Instance.Save();
        // Both lookups run before anything changes, so the old tile is still found by its
        // IsSelected flag; switching from skin A to B clears A, then highlights B.
        PlayerSkinIcon selectedSkin = playerSkinIcons.Find(x => x.IsSelected == true);
        PlayerSkinIcon clickedSkin = playerSkinIcons.Find(x => x.PlayerSkinType == skinType);

        if (selectedSkin != null)
        {
            selectedSkin.SetIsSelected(false);
        }
        if (clickedSkin != null)
        {
            clickedSkin.SetIsSelected(true);
        }
        PlayerControl.Instance.SetupPlayerSkin(GameData.Instance.PlayerSkin);
    }

    private void SetupIcons()
    {
        List<ViewSettings.PlayerSkinData> allSkins = viewSettings.GetAllPlayerSkinsData();
        int i = 0;
        foreach(ViewSettings.PlayerSkinData skinData in allSkins)
        {
            PlayerSkinIcon playerSkinIcon = null; 
            if (i < playerSkinIcons.Count)
            {
                playerSkinIcon = playerSkinIcons[i];
            }
            else
            {
                playerSkinIcon = CreatePlayerSkinIcon();
            }
            // Every skin is passed as enabled; the one equal to the saved GameData skin starts
            // selected.
            playerSkinIcon.Init(skinData.skinId, true, skinData.skinId == GameData.Instance.PlayerSkin);
            // Assignment rather than +=, so repeated shows never stack handlers on reused tiles.
            playerSkinIcon.OnClick = OnSkinIconClick;
            ++i;
        }
    }

    private PlayerSkinIcon CreatePlayerSkinIcon()
    {
        PlayerSkinIcon icon = Instantiate(playerSkinIconPrefab, playerSkinIconsRoot.transform).GetComponent<PlayerSkinIcon>();
        // Resets the scale to one after parenting under the UI root.
        icon.transform.localScale = Vector3.one;
        playerSkinIcons.Add(icon);
        return icon;
    }
    #endregion

}
