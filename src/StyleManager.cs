/*
 * Applies a level's colour style by writing colours onto shared materials and the vignette image,
 * so every object using them changes at once. SetupStyle takes the skin id from the current
 * level's config; ids of zero or below pick a random style.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StyleManager : MonoBehaviour
{
    [SerializeField] Material playerMaterial, checkpointMaterial, pathMaterial, planeMaterial;
    [SerializeField] Image vignette;
    [SerializeField] List<Material> obstacleMaterials;
    [SerializeField] protected ViewSettings viewSettings;

    ViewSettings.ViewData currentStyle;

    public static StyleManager Instance { get; private set; }
    /// <summary>
    /// Set only at the end of SetupStyle, so it is null until that runs; PlayerControlHold reads it
    /// in StartGame.
    /// </summary>
    public ViewSettings.ViewData CurrentStyle { get;private set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

    }

    public void SetupStyle()
    {
        var levelConfig = ConfigData.GetLevelConfigData(GameData.Instance.CurrentLevel);
        var style = viewSettings.GetViewSettingsById(levelConfig.skinId);

        playerMaterial.color = style.playerColor;
        checkpointMaterial.color = style.checkpointColor;
        pathMaterial.color = style.pathColor;
        planeMaterial.color = style.planeColor;
        vignette.color = style.vignetteColor;

        foreach (var m in obstacleMaterials)
        {
            // Each obstacle material copies every property of the style's obstacle material,
            // replacing its previous look.
            m.CopyPropertiesFromMaterial(style.obstaclesMaterial);
        }

        CurrentStyle = style;
    }
}
