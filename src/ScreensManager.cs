/*
 * Persistent singleton that creates screens from ScreensSettings prefabs on first request, caches
 * them by EScreenType and tracks one current screen. ShowScreen hides the current screen and shows
 * the new one from the Hide callback, and ScreenBase.Hide reports back through OnHidedScreen so
 * currentScreen is cleared. The HUD is created and shown separately under hudRoot and is never the
 * current screen, so it stays visible when screens change. The static methods do nothing while no
 * instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreensManager : MonoBehaviour
{
    [SerializeField] GameObject hudRoot = null;
    [SerializeField] GameObject screensRoot = null;
    [SerializeField] ScreensSettings screensSettings = null;

    private GameHUD gameHUD = null;
    /// <summary>
    /// Created in Awake only by the surviving instance; screens are added once and never removed.
    /// </summary>
    private Dictionary<EScreenType, ScreenBase> instantiatedScreens = null;
    private ScreenBase currentScreen = null;

    #region Public Properties
    public GameHUD GameHUD
    {
        get
        {
            return gameHUD;
        }
    }
    #endregion

    #region Singleton
    public static ScreensManager Instance { get; private set; }
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            instantiatedScreens = new Dictionary<EScreenType, ScreenBase>();
        }
        else
        {
            // A second manager, for example from reloading the scene that holds one, destroys
            // itself so only the first keeps its cached screens.
            Destroy(gameObject);
        }
    }
    #endregion

    #region Public Static Methods
    public static void ShowScreen(EScreenType screenType, bool needInit = true)
    {
        if (Instance != null)
        {
            ScreenBase screen = null;
            if (Instance.instantiatedScreens.ContainsKey(screenType))
            {
                // screen already exist
                screen = Instance.instantiatedScreens[screenType];
            }
            else
            {
                // need create screen
                screen = Instance.CreateScreen(screenType);
            }
            if (screen != null)
            {
                // Hide runs the callback synchronously: the old screen is deactivated and cleared
                // from currentScreen before the new one becomes current. Showing the current
                // screen again hides and re-shows it, which reruns AfterShow.
                if (Instance.currentScreen != null)
                {
                    Instance.currentScreen.Hide(() => {
                        Instance.ShowScreenView(screen, needInit);
                    });
                }
                else
                {
                    Instance.ShowScreenView(screen, needInit);
                }
            }
            
        }
    }
    
    public static void HideCurrentScreen()
    {
        if (Instance != null)
        {
            if (Instance.currentScreen != null)
            {
                Instance.currentScreen.Hide();
                Instance.currentScreen = null;
            }
        }
    }

    public static void ShowHUD()
    {
        if (Instance != null)
        {
            ScreenBase hud = null;
            if (Instance.gameHUD == null)
            {
                hud = Instance.CreateHUD();
            }
            else
            {
                hud = Instance.gameHUD;
            }
            if (hud != null)
            {
                hud.Show();
            }
        }
    }

    public static void HideHUD()
    {
        if (Instance != null)
        {
            if (Instance.gameHUD != null)
            {
                Instance.gameHUD.Hide();
            }
        }
    }

    /// <summary>
    /// Clears the field only when the hidden screen is the current one, so hiding the HUD or a
    /// screen that is no longer current leaves currentScreen untouched.
    /// </summary>
    public static void OnHidedScreen(ScreenBase screen)
    {
        if (Instance != null)
        {
            if (Instance.currentScreen == screen)
            {
                Instance.currentScreen = null;
            }
        }
    }
    #endregion

    #region Private Methods
    private void ShowScreenView(ScreenBase screen, bool needInit)
    {
        Instance.currentScreen = screen;
        // Show runs before Init, so a screen's AfterShow runs before its Init.
        screen.Show();
        if (needInit)
        {
            screen.Init();
        }
    }

    private ScreenBase CreateScreen(EScreenType screenType)
    {
        if (!Instance.instantiatedScreens.ContainsKey(screenType))
        {
            // Returns null when no settings entry or prefab matches, and ShowScreen then does
            // nothing.
            ScreenData sData = screensSettings.screensPrefabs.Find(x => x.screenType == screenType);
            if (sData != null && sData.screenPrefab != null)
            {
                ScreenBase screen = Instantiate(sData.screenPrefab, screensRoot.transform).GetComponent<ScreenBase>();
                screen.transform.SetParent(screensRoot.transform);
                instantiatedScreens.Add(screenType, screen);
                return screen;
            }
        }
        return null;
    }

    private ScreenBase CreateHUD()
    {
        if (Instance.gameHUD == null && screensSettings.hudPrefab != null)
        {
            GameObject hudGameObject = Instantiate(screensSettings.hudPrefab, hudRoot.transform);
            if (hudGameObject != null)
            {
                GameHUD hud = hudGameObject.GetComponent<GameHUD>();
                hudGameObject.transform.SetParent(hudRoot.transform);
                gameHUD = hud;
                return gameHUD;
            }
        }
        return null;
    }
    #endregion

}
