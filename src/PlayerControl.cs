/*
 * Base player controller kept as one scene instance: it places the player at step positions
 * stepDistance apart along a spline, swaps skins, replays an idle animation at random intervals
 * and shows a burst of small balls on death. StartGame takes the path from the game play manager,
 * so that must be ready first. The first move after a start or continue reports OnStartFirstMove
 * once, and the first obstacle hit stops movement and reports to the manager until StartGame or
 * ContinuePlay clears the flag.
 */
using UnityEngine;
using System.Collections;
using FluffyUnderware.Curvy;
using DG.Tweening;
using Zenject;

public class PlayerControl : MonoBehaviour
{
    [SerializeField] protected float timeToMove = 0.5f;
    /// <summary>
    /// Path distance between consecutive steps; step n sits at n times this value.
    /// </summary>
    internal float stepDistance = 1f;
    float timeCounterForRepeatIdleAnim = -1f;
    /// <summary>
    /// Protected so PlayerControlHold can expose the same instance under its own type.
    /// </summary>
    protected static PlayerControl instance;
    public static PlayerControl Instance { get => instance; private set => instance = value; }
    [SerializeField] Transform root;
    [SerializeField] DOTweenAnimation idleDoAnim;
    [SerializeField] Interactor interactor;
    [SerializeField] GameObject smallBallsPrefab;
    [SerializeField] protected ViewSettings viewSettings;
    /// <summary>
    /// Filled by Zenject; ProjectZEnject binds the scene's game play manager.
    /// </summary>
    [Inject]internal GamePlayManager gamePlay;
    /// <summary>
    /// True until the first move after a start or continue, so OnStartFirstMove fires once per run.
    /// </summary>
    internal bool isOnStartGamePlay;
    internal int currentStep;
    internal bool isInMove;
    internal CurvySpline pathSpline;
    Tween currentMoveTween;
    internal bool isObstacleInteracted;
    GameObject currentPlayerSkin;
    GameObject smallBalls;
    internal PlayerData playerData;

    public int CurrentStep
    {
        get
        {
            return currentStep;
        }
    }
    void Awake()
    {
        // A second controller destroys its own GameObject, leaving the first as Instance.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Wires only the serialized interactor; SetupPlayerSkin rewires to the skin's own
        // interactor when a skin is spawned.
        if (interactor != null) {
            interactor.onInteract = OnInteractObstacle;
        }
    }

    public virtual void StartGame()
    {
        // Stops the idle loop from a previous run before a new one starts below, so loops don't
        // stack.
        StopAllCoroutines();
        currentStep = 0;
        isInMove = false;
        root.gameObject.SetActive(true);
        ShowSmallBalls(false);
        isObstacleInteracted = false;
        pathSpline = gamePlay.CurrentPath;
        isOnStartGamePlay = true;
        SpawnToStep(0);
        StartCoroutine(PlayIdleAnimWithDelay());
    }

    public virtual void DisableGodMode() { }
    public virtual void EnableGodMode() { }
    public virtual void MoveToNextStep() {
        if (isOnStartGamePlay)
        {
            isOnStartGamePlay = false;
            gamePlay.OnStartFirstMove();
        }
        TweenToNextStep(currentStep + 1);
    }

    public void DoDeath()
    {
        StopAllCoroutines();
        root.gameObject.SetActive(false);
        ShowSmallBalls(true);
    }

    public virtual void ContinuePlay()
    {
        isObstacleInteracted = false;
        root.gameObject.SetActive(true);
        ShowSmallBalls(false);
        isOnStartGamePlay = true;
        // Continuing respawns at the last reached step rather than step 0.
        SpawnToStep(currentStep);
        StartCoroutine(PlayIdleAnimWithDelay());
    }

    IEnumerator PlayIdleAnimWithDelay()
    {
        while (true)
        {
            // Waits a random 5 to 10 seconds between idle replays.
            var delay = Random.Range(5f, 10f);
            yield return new WaitForSeconds(delay);
            if (idleDoAnim != null)
            {
                idleDoAnim.DORestart();
            }
        }
    }

    public void SetupPlayerSkin(EPlayerSkin playerSkinType)
    {
        if (currentPlayerSkin != null)
        {
            Destroy(currentPlayerSkin);
            currentPlayerSkin = null;
        }
        var skin = viewSettings.GetPlayerSkinData(playerSkinType);
        // The skin is parented to root at local zero and scaled to 0.4, so hiding root on death
        // also hides the skin.
        currentPlayerSkin = Instantiate(skin.skinPrefab, root.transform, false);
        currentPlayerSkin.transform.localPosition = Vector3.zero;
        currentPlayerSkin.transform.localScale = Vector3.one * 0.4f;
        // Interactor, idle animation and player data are re-read from the new skin, replacing
        // earlier references; a missing interactor or idle animation is only logged.
        interactor = currentPlayerSkin.GetComponentInChildren<Interactor>();
        idleDoAnim = currentPlayerSkin.GetComponentInChildren<DOTweenAnimation>();
        playerData = currentPlayerSkin.GetComponentInChildren<PlayerData>();
        if (interactor == null)
        {
            Debug.LogWarning("PlayerControl: No interactor object");
        }
        else
        {
            interactor.onInteract = OnInteractObstacle;
        }
        if (idleDoAnim == null)
        {
            Debug.LogWarning("PlayerControl: No idle anim (DOTweenAnimation component)");
        }
    }
    internal virtual void OnInteractObstacle(GenericObstacle obstacle)
    {
        // The flag makes this run once per life; later contacts are ignored until StartGame or
        // ContinuePlay resets it.
        if (!isObstacleInteracted)
        {
            if (currentMoveTween != null)
            {
                currentMoveTween.Kill();
                currentMoveTween = null;
            }
            isInMove = false;
            isObstacleInteracted = true;
            gamePlay.OnPlayerInteractObstacle();
        }
    }

    void TweenToNextStep(int step)
    {
    }

    void SpawnToStep(int idx)
    {
        // Converts the step's path distance, idx times stepDistance, to a spline TF with looping
        // clamp and places the player there; e.g. step 3 with 1-unit steps is 3 units along the
        // path.
        var distance = pathSpline.DistanceToTF(idx * stepDistance, CurvyClamping.Loop);
        var pos = pathSpline.Interpolate(distance);
        transform.position = pos;
        // Looking at a point 0.01 units further along turns the player to face along the path.
        transform.LookAt(pathSpline.InterpolateByDistance(idx * stepDistance  + 0.01f));
    }

    /// <summary>
    /// Recreates the burst each time it is shown, 0.3 above the player, and destroys it when
    /// hidden, so at most one exists.
    /// </summary>
    internal void ShowSmallBalls(bool isShow)
    {
        if (isShow)
        {
            if (smallBalls != null)
            {
                Destroy(smallBalls);
                smallBalls = null;
            }
            smallBalls = Instantiate(smallBallsPrefab, transform, false);
            smallBalls.transform.localPosition = new Vector3(0f, 0.3f, 0f);
            smallBalls.transform.localScale = Vector3.one;
        }
        else
        {
            if (smallBalls != null)
            {
                Destroy(smallBalls);
                smallBalls = null;
            }
        }
    }
}
