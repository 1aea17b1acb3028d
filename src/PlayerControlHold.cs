/*
 * Hold-to-move player: while the mouse button is held and the game allows movement, the player
 * slides along the spline, reporting each step boundary crossed. Crossing a second boundary in one
 * hold turns on a three-second god mode that raises speed, tints the player red and destroys
 * obstacles on contact instead of stopping the run.
 */
using UnityEngine;
using System.Collections;
using FluffyUnderware.Curvy;

public class PlayerControlHold : PlayerControl
{
	/// <summary>
	/// Distance along the path; it carries over between holds, is zeroed on start and rebuilt from
	/// the step on continue.
	/// </summary>
	float distanceNow;
	Coroutine MoveRoutine;
	int passedSteps;
	bool isGodModeOn;

	[SerializeField] ParticleSystem ps;
	[SerializeField] GameObject vignette;
	[SerializeField] Transform pTransform;
	public bool isMoving = false;
	Color playerColorPreset;
	ParticleSystem.TrailModule trails;
	/// <summary>
	/// God mode sets this to 7 and disabling restores the ConfigData value.
	/// </summary>
	[SerializeField] float moveSpeed = ConfigData.PlayerMovementSpeed;
	private WaitForEndOfFrame delayTimer = new WaitForEndOfFrame();
	
	public static new PlayerControlHold Instance
	{
		get
		{
			return instance as PlayerControlHold;
		}
	}
	public bool IsGodModeOn
	{
		get
		{
			return isGodModeOn;
		}
		set
		{
			GamePlayManager.Instance.isGodModeOn = value;
			isGodModeOn = value;
		}
	}
	
	public override void MoveToNextStep()
	{
		// Ignores a press while a hold loop is running, so only one routine moves the player.
		if (isMoving)
		{
			return;
		}
		SoundManager.Instance.PlaySfx(ESfxType.sfx_Move);
		passedSteps = 0;
		if (isOnStartGamePlay)
		{
			isOnStartGamePlay = false;
			gamePlay.OnStartFirstMove();
		}
		StartCoroutine(MoveToNextStepRoutine(currentStep + 1));
	}

	IEnumerator MoveToNextStepRoutine(int step)
	{
		if (isObstacleInteracted)
		{
			yield break;
		}
		float distanceTo = step * stepDistance;
		
		// Ends when the button is released or canMove turns false; isMoving then clears so the
		// next press can start a new loop.
		while (Input.GetMouseButton(0) && GamePlayManager.Instance.canMove)
		{
			Vector3 posNow = pathSpline.InterpolateByDistance(distanceNow);
			pTransform.position = posNow;
			pTransform.LookAt(pathSpline.InterpolateByDistance(distanceNow + 0.2f));
			distanceNow += moveSpeed * Time.deltaTime;
			isMoving = true;

			// Crossing commits the step and moves the target one step on; e.g. with stepDistance 2
			// from step 0, passing distance 2 commits step 1 and sets the next target to 4. At
			// most one step is committed per frame.
			if (distanceNow >= distanceTo)
			{
				if (isObstacleInteracted)
				{
					yield break;
				}

				isInMove = false;
				currentStep = step;
				step++;
				gamePlay.OnPlayerNextStepSuccess(currentStep);
				IteratePassedSteps();
				distanceTo = step * stepDistance;
			}
			yield return delayTimer;
		}
		isMoving = false;
	}

	public override void DisableGodMode()
	{
		passedSteps = 0;
		IsGodModeOn = false;
		ps.Clear();
		ps.Stop();
		moveSpeed = ConfigData.PlayerMovementSpeed;
		vignette.SetActive(false);
		playerData.playerMaterial.color = Color.white;
	}

	public override void EnableGodMode()
	{
		Haptic.StrongFeedback();
		vignette.SetActive(true);
		trails.enabled = true;
		SoundManager.Instance.PlaySfx(ESfxType.sfx_Godmode);
		// After 3 seconds the countdown turns god mode off again.
		StartCoroutine("GodModeCountdown");
		IsGodModeOn = true;
		playerData.playerMaterial.color = Color.red;
		ps.Play();
		moveSpeed = 7f;
	}

	IEnumerator GodModeCountdown()
	{
		yield return new WaitForSeconds(3f);
		DisableGodMode();
	}

	void IteratePassedSteps()
	{
		passedSteps++;
		GamePlayManager.Instance.CheckProgress(passedSteps);

		// passedSteps counts boundaries crossed since the press, so the second one in a hold
		// enables god mode; other crossings get a light haptic.
		if (!IsGodModeOn && passedSteps > 1)
		{
			EnableGodMode();
		}
		else
		{
			Haptic.LightFeedback();
		}
	}

	internal override void OnInteractObstacle(GenericObstacle obstacle)
	{

		if (IsGodModeOn)
		{
			// In god mode the obstacle is hidden and destroyed and the run goes on; otherwise the
			// base handling stops the player.
			obstacle.gameObject.SetActive(false);
			obstacle.DestroyObstacle(true);
		}
		else
			base.OnInteractObstacle(obstacle);
	}

	public override void ContinuePlay()
	{
		base.ContinuePlay();
		// Rebuilds the path distance from the reached step using the level's checkpoint spacing.
		distanceNow = gamePlay.CurrentConfig.CheckPointBaseDistance * currentStep;
		isMoving = false;
	}

	public override void StartGame()
	{
		base.StartGame();
		distanceNow = 0;
		// base.StartGame already spawned at step 0 before stepDistance is set here, which gives
		// the same spot for any spacing.
		trails = ps.trails;
		stepDistance = gamePlay.CurrentConfig.CheckPointBaseDistance;
		GamePlayManager.Instance.canMove = true;
		playerColorPreset = StyleManager.Instance.CurrentStyle.playerColor;
		Debug.LogFormat("<color=cyan>{0}{1}</color>", "[PCH] RewardAdVideoWatched = ", GameData.Instance.RewardAdWatched);
		// The rewarded-video flag starts this run in god mode and is cleared so it applies once.
		if (GameData.Instance.RewardAdWatched)
		{
			EnableGodMode();
			GameData.Instance.RewardAdWatched = false;
		}
		else
		{
			DisableGodMode();
		}
		pTransform = transform;
		isMoving = false;
	}
}
