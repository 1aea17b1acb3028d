/*
 * Drives a level's life cycle. It reads the level's settings by the saved level number, builds a
 * random spline path, then after one frame has checkpoints and obstacles laid along it and starts
 * the player. Obstacle hits, step successes, completion and failure come back into it as calls,
 * which update the score, play sounds, save state and switch screens. Other components read the
 * current path and level settings through the static Instance. GameData is created in Awake, so
 * that must run before anything reads GameData.Instance.
 */
using System.Collections;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator.Modules;
using UnityEngine;
using Zenject;

public class GamePlayManager : MonoBehaviour
{
    [SerializeField]
    private PlayerControl player;
    [SerializeField]
    private ObstaclePlacer obstaclePlacer;
    [Inject]
    private LevelConfig levelConfig;
    [SerializeField]
    private PathologicalGames.SpawnPool objectsPool;
    [SerializeField]
    private Transform pathRoot;
    [SerializeField]
    private PathsSettings pathsSettings;
    [SerializeField]
    private InputSplinePath inputSplinePath;

    public static GamePlayManager Instance { get; private set; }
    public LevelConfig CurrentConfig => levelConfig;
    public CurvySpline CurrentPath => currentPath;
    public int CurrentCheckpointsNumber => currentCheckpointsNumber;
    public ConfigData.LevelConfigData CurrentLevelConfigData => currentLevelConfigData;

    CurvySpline currentPath;
    ConfigData.LevelConfigData currentLevelConfigData;
    // путь состоит из чекпоинтов. Число чекпоинтов берётся из настроек уровня
    int currentCheckpointsNumber;

    // обход всех препятствий
    public bool isGodModeOn;
    public bool canMove = true;

    private void Awake()
    {
        // Only the first manager sets Instance and creates GameData; a later one still runs but
        // leaves both alone.
        if (Instance == null)
        {

            Instance = this;
            GameData.Create();

        }
        // Turns off Unity's logger from here on, so the Debug.Log calls in this class print
        // nothing.
        Debug.unityLogger.logEnabled = false; 
    }

    void Start()
    {
        Debug.Log($"Config at start: ChkDist={ levelConfig.CheckPointBaseDistance } obst Dist: { levelConfig.ObstaclesBaseDistance}"); 

        ScreensManager.ShowHUD();

        // начальная настройка игрока
        PlayerControl.Instance.SetupPlayerSkin(GameData.Instance.PlayerSkin);

        // запуск текущего уровня и подготовка к игре
        StartCurrentLevel();
    }

    // начальная настройка уровня
    public void StartCurrentLevel(bool isRestart = true)
    {
        // Settings come from the saved level number, so the increment in SuccessLevel changes what
        // the next start builds.
        currentLevelConfigData = ConfigData.GetLevelConfigData(GameData.Instance.CurrentLevel);
        currentCheckpointsNumber = currentLevelConfigData.checkpointsNumber;

        // Passing false keeps the running score, e.g. a score of 12 carries into the next level.
        if(isRestart)
            GameData.Instance.CurrentScore = 0;

        ScreensManager.Instance.GameHUD.UpdateCurrentScoreText();
    
        // The path must exist before the coroutine runs, because checkpoint and obstacle placement
        // read CurrentPath.
        CreatePathway();

        // The coroutine yields at once, so the analytics call and the GC collection below run
        // before any placement happens.
        StartCoroutine("WaitForSplineInitAndPlay");
        Analytic.Instance.StartGame();
        System.GC.Collect(); // форсированный сбор GC
    }

    // продолжи на следующем шаге
    public void ContinueLevel()
    {
        PlayerControl.Instance.ContinuePlay();
    }
    
    /// <summary>
    /// Создает новый путь, указывает в качестве источника данных
    /// и восстанавливает дефолтную позицию игрока
    /// </summary>
    void CreatePathway()
    {
        // если путь уже был, то удаляем
        if (currentPath != null)
        {
            ClearGamePlayView();
        }

        // A random pathway is picked on every call, so a restart can give a different route.
        PathsSettings.PathwaySettings settings = pathsSettings.GetRandomPathway();

        // The spline is created under pathRoot with its local position and scale reset, so it sits
        // exactly at the root.
        GameObject spline = Instantiate(settings.splinePreafab, pathRoot, false);
        spline.transform.localPosition = Vector3.zero;
        spline.transform.localScale = Vector3.one;
        currentPath = spline.GetComponent<CurvySpline>();
        // Points the spline input at the new path; ClearGamePlayView sets it back to null.
        inputSplinePath.Spline = currentPath;
    }

    // индикация подготовки
    // расстановка чекпоинтов и препятствий
    IEnumerator WaitForSplineInitAndPlay()
    {
        // Gives the newly created spline a frame before placement reads its length.
        yield return new WaitForEndOfFrame();

        // Checkpoints go first and obstacles second; the HUD and the style are set up after both,
        // and the player starts last.
        CheckpointsControl.Instance.FillCheckPoints();
        ObstaclePlacer.Instance.PlaceObjects();

        ScreensManager.Instance.GameHUD.InitByStartLevel();
        StyleManager.Instance.SetupStyle();

        PlayerControl.Instance.StartGame();
    }

    public void OnPlayerInteractObstacle()
    {
        // With god mode on, obstacle hits are ignored, so the level cannot fail this way.
        if (isGodModeOn)
            return;

        FailLevel();
    }

    public void OnStartFirstMove()
    {
        // отменяет прогресс-бар
        ScreensManager.Instance.GameHUD.OnPlayerStartFirstMove();
    }

    public void OnPlayerNextStepSuccess(int step)
    {
        // Points per step scale with the level: on level 3 each successful step adds 3.
        int increment = GetScoresForAdd(1);
        GameData.Instance.CurrentScore += increment;

        ScreensManager.Instance.GameHUD.OnPlayerNextStepSuccess(step, increment);
    }

    public void SuccessLevel()
    {
        SoundManager.Instance.PlaySfx(ESfxType.sfx_Win); 

        // The level is advanced and saved before the screen shows, so the next StartCurrentLevel
        // loads the next level's settings.
        GameData.Instance.CurrentLevel++;
        GameData.Instance.Save();
        ScreensManager.ShowScreen(EScreenType.CompleteLevelScreen);
        Analytic.Instance.LevelUp(GameData.Instance.CurrentLevel);
    }

    void FailLevel()
    {
        Debug.Log("[GamePlayManager::FailLevel] Fail");

        SoundManager.Instance.PlaySfx(ESfxType.sfx_Lose);

        PlayerControl.Instance.DoDeath();
        // Saves without changing the level, so a retry stays on this level.
        GameData.Instance.Save();
        Analytic.Instance.GameFail(GameData.Instance.CurrentLevel);

        // The delay runs in a coroutine, so this method returns right after saving and logging.
        StartCoroutine("WaitForFailScreenShow");
    }

    IEnumerator WaitForFailScreenShow()
    {
        // покажем провальный UI через 3 сек
        yield return new WaitForSeconds(3f);
        ScreensManager.ShowScreen(EScreenType.FailLevelScreen);
    }

    // кол-во баллов за check point в зависимости от номера уровня
    int GetScoresForAdd(int checkPointsPassed)
    {
        int level = GameData.Instance.CurrentLevel;
        // For example, 2 checkpoints on level 5 give 10 points.
        return checkPointsPassed * level;
    }

    // удаляет пути точек и препятстивй с сцены
    void ClearGamePlayView()
    {
        // Checkpoints and obstacles are cleared before the spline is destroyed and unlinked from
        // the input.
        if (currentPath != null)
        {
            CheckpointsControl.Instance.ClearCheckPoints();
            ObstaclePlacer.Instance.ClearObstacles();

            Destroy(currentPath.gameObject);
            inputSplinePath.Spline = null;
            currentPath = null;
        }
    }

    // проверка наличия "комбо" действий - у состоявшихся действий возможно положительное влияние
    public bool CheckProgress(int stepsMade)
    {
        string cheer = string.Empty;
        bool res = true;
        // Only 2 and 3 steps count as a combo: 2 shows COOL, 3 shows GREAT with a combo sound, and
        // any other count returns false without a compliment.
        switch (stepsMade)
        {
            case 2:
                cheer = "COOL";
                break;
            case 3:
                cheer = "GREAT";
                SoundManager.Instance.PlaySfx(ESfxType.sfx_Combo); 
                break;

            default:
                res = false;
                break;
        } 

        if (res)
        {
            ScreensManager.Instance.GameHUD.ShowCompliment(cheer);
        }

        return res;
    }
}
