/*
 * One selectable skin tile: Init binds it to a skin type, loads its icon from ViewSettings and
 * sets its enabled and selected looks. Enabled icons are white and disabled ones tinted; selection
 * shows the outer background and the selected background color. Clicks report the skin type
 * through OnClick only for an enabled, unselected tile, so the owner decides what selecting means.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkinIcon : MonoBehaviour
{
    /// <summary>
    /// A single assigned callback that receives this tile's skin type; while it is null, clicks do
    /// nothing.
    /// </summary>
    public Action<EPlayerSkin> OnClick;

    #region Serialized Fields
    [SerializeField] Image bgImage = null;
    [SerializeField] Image bgOutImage = null;
    [SerializeField] Image iconImage = null;
    [SerializeField] Color disableIconColor = new Color();
    [SerializeField] Color bgNotSelectedColor = new Color();
    [SerializeField] Color bgSelectedColor = new Color();
    [SerializeField] ViewSettings viewSettings = null;
    #endregion

    #region Private Fields
    private EPlayerSkin playerSkinType = 0;
    private bool isEnabled = false;
    private bool isSelected = false;
    #endregion

    #region Public Properties

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
    }
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
    }
    public EPlayerSkin PlayerSkinType
    {
        get
        {
            return playerSkinType;
        }
    }
    #endregion

    #region Unity Methods
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
    #endregion

    #region Public Methods
    public void Init(EPlayerSkin skinType, bool isEnabled, bool isSelected = false)
    {
        // The type is stored before the lookup, so a missing skin still changes PlayerSkinType
        // while the sprite and looks keep their previous values.
        playerSkinType = skinType;
        ViewSettings.PlayerSkinData skinData = viewSettings.GetPlayerSkinData(skinType);
        if (skinData == null)
        {
            Debug.LogWarningFormat("PlayerSkinIcon: skinData=null skinType: {0}", skinType.ToString());
            return;
        }
        iconImage.sprite = skinData.icon;
        // SetIsEnabled clears the selection visuals, so the else branch only has to reset the
        // flag.
        SetIsEnabled(isEnabled);
        if (isEnabled && isSelected)
        {
            SetIsSelected(isSelected);
        }
        else
        {
            this.isSelected = false;
        }
    }
    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
        bgOutImage.gameObject.SetActive(false);
        bgImage.color = bgNotSelectedColor;
        if (value)
        {
            iconImage.color = Color.white;
        }
        else
        {
            iconImage.color = disableIconColor;
        }
    }
    public void SetIsSelected(bool value)
    {
        isSelected = value;
        // A selected tile is drawn white even when it is disabled.
        iconImage.color = value || isEnabled ? Color.white : disableIconColor;
        if (value)
        {
            bgOutImage.gameObject.SetActive(true);
            bgImage.color = bgSelectedColor;
        }
        else
        {
            bgOutImage.gameObject.SetActive(false);
            bgImage.color = bgNotSelectedColor;
        }
    }
    public void OnIconClick()
    {
        // Clicking the tile that is already selected raises nothing.
        if (OnClick != null && isEnabled && !isSelected)
        {
            OnClick(playerSkinType);
        }
    }
    #endregion

    #region Private Methods
    #endregion
}
