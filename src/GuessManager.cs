/*
 * Runs one guessing round: it loads a brick model from XML, builds it brick by brick while a
 * countdown runs, and lets the player pick which of several picture buttons the build shows. Start
 * picks the model source, and PrepareBuildReplay parses it, sets up the options and timing, then
 * fades the screen and starts the timer through StartGuess (in tutorial, only after the option
 * icons animate). Update counts down. A correct Choice or the countdown reaching zero sets Pause
 * and busy, rushes the build to its end and goes through RushCallback or TimesUpCallBack into the
 * star display of ResultFunc. Leaving goes through BackToChooseScene or RestartPlaybackScene, and
 * a shared _lock lets only the first of these run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using DG;
using DG.Tweening;

using LEGO;

using System.Xml;



public class GuessManager : SingletonMono<GuessManager>
{
	public TextAsset testModel;

	/// <summary>
	/// Static, so it is shared beyond this instance; Awake sets it true and only StartGuess clears
	/// it, while a correct answer or time-out sets it again to stop the Update countdown.
	/// </summary>
	public static bool Pause = true;

	/// <summary>
	/// Both are overwritten in PrepareBuildReplay; leftTime / totalTime drives the progress bar and
	/// the score rate.
	/// </summary>
	float totalTime = 60;
	float leftTime = 60;
	public SimplifiedCameraControl camControl;

	public MeshRenderer plane;

	public Color[] categoryColors;

	public Button[] options;

	public Image screenFader;
	public Image screenFader2;

	public Image uploadingPanel;

	public Loader loader;

	public Image processBarCore;

	public Image wrongChoiceCover;

	public Image wrongIcon;

	public Image correctPanel;
	public Image correctIcon;
	public Text correctText;

	public Image clock;

	[Header("game setting")]
	public int MaxScore = 1000;
	public float gameTimePerBrick = 1f;
	public float maxGameTime = 30;
	public float bonusTime = 5;
	/// <summary>
	/// Top fraction of the timer that still earns full score: with 0.15, a guess made while at
	/// least 85% of the time is left scores the maximum.
	/// </summary>
	[Range(0,1)]
	public float fullScoreBuffer = 0.15f;

	/// <summary>
	/// Length in seconds of the red cover shown after a wrong pick; it does not set busy, so
	/// picking stays possible.
	/// </summary>
	public float wrongAnswerBlockDuration = 2f;

	/// <summary>
	/// One entry of stars is filled per earned star, while starsFail fade in together as the empty
	/// slots; stars.Length also caps the stars a round can give.
	/// </summary>
	public Image[] stars;
	public Image[] starsFail;

	public Image greyArrow;

	public Text TimesUp;

	public AudioClip starSound;
	public AudioClip noise;

	public AudioClip error;

	public AudioClip finish;

	public AudioClip backClip;

	public GameObject ExitBtn;

	public StarGauge starGauge;

	public UnlockBrickAnimation unlockBrickAnimation;

	public bool tutorial;

	AnimManager mngr;

	bool timerStart = false;

	/// <summary>
	/// The outer option Button holding the right picture; set in OptionSetup and raised into view
	/// on a correct guess or a time-out.
	/// </summary>
	Button correctButton;

	string buildIdToGuess;

	AnswerData answer;

	/// <summary>
	/// Puts every result and feedback widget into its hidden start state (zero scale or clear) and
	/// shows the loader; Change runs 3 seconds later.
	/// </summary>
	void Awake()
	{
		Pause = true;
		timerStart = false;

		screenFader.raycastTarget = true;
		screenFader.color = Color.white;
		uploadingPanel.color = Color.clear;

		processBarCore.fillAmount = 1;
		wrongChoiceCover.color = new Color(1, 0, 0, 0);
		wrongChoiceCover.gameObject.SetActive(false);
		wrongIcon.rectTransform.localScale = Vector3.zero;

		correctPanel.color = Color.clear;
		clock.gameObject.SetActive(false);
		clock.rectTransform.localScale = Vector3.zero;
		TimesUp.rectTransform.localScale = Vector3.zero;
		correctIcon.rectTransform.localScale = Vector3.zero;
		correctText.rectTransform.localScale = Vector3.zero;

		loader.Init();
		loader.Loading(LocalizationText.GetLocalizeTextByKey("Finding a build..."));
		Invoke("Change", 3);



	}
	/// <summary>
	/// Stops the first fader taking input and points screenFader at screenFader2, so fades started
	/// after this (results, scene exits) use the second image, while the opening fade already
	/// running keeps its first target.
	/// </summary>
	void Change()
	{
		screenFader.raycastTarget = false;
		screenFader = screenFader2;
	}
	/// <summary>
	/// Tutorial mode takes the model from LXFMLData; otherwise a set testModel wins over a random
	/// preset model.
	/// </summary>
	void Start()
	{
		if (tutorial)
		{
			PrepareBuildReplay(LXFMLData.Instance.lxfmlData);
			return;
		}


		if (testModel != null)
		{

			PrepareBuildReplay(testModel.text);

			return;
		}



		PrepareBuildReplay(ModelDataManager.Instance.presetModelData.GetRandomModel());
	}


	/// <summary>
	/// An XML error or a failed read sends the player back through Exit without starting a round.
	/// </summary>
	void PrepareBuildReplay(string lxfmlData)
	{
		Lxfml lxfml = new Lxfml();

		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(lxfmlData);
			if (LxfmlReader.ReadLxfml(doc, ref lxfml, false))
			{
				OptionSetup();

				GameObject model = new GameObject("Model");

				camControl.model = model;
				camControl.getBricks = true;

				List<GameObject> bricks = ModelCreator.Instance.InstantiateLxfml(lxfml, model, true);
				bricks.Sort(new BrickCompare());

				if (bricks != null)
				{
					mngr = GetComponent<AnimManager>();
					float buildTime;


					// Example with gameTimePerBrick 1, maxGameTime 30, bonusTime 5: 12 bricks give
					// buildTime 12 at one second per brick, leaving (12 + 5) * 2 = 34 seconds; 60
					// bricks hit the 30 second cap, with sequenceDelay 0.5 and (30 + 5) * 2 = 70
					// seconds.
					if (bricks.Count < maxGameTime / gameTimePerBrick)
					{
						buildTime = gameTimePerBrick * bricks.Count;
						mngr.sequenceDelay = gameTimePerBrick;
					}
					else
					{
						buildTime = maxGameTime;
						mngr.sequenceDelay = maxGameTime / bricks.Count;
					}
					leftTime = buildTime + bonusTime;
					totalTime = leftTime;

					totalTime *= 2;
					leftTime *= 2;

					// The bricks reach Setup in BrickCompare order, and SetTime(0) puts the build
					// at its start.
					mngr.Setup(bricks);
					mngr.SetTime(0);
				}
				else
				{
					Debug.LogWarning("No bricks loaded");
				}

			}
			else
			{
				Exit();
				return;
			}
		}
		catch (XmlException excpt)
		{
			Debug.LogWarning("Catch XMLexception: " + excpt.Message);
			Exit();
			return;
		}
		loader.FinishLoading(LocalizationText.GetLocalizeTextByKey("Building..."));

		// A model that fails to parse or read has already started Exit above, so this fade and
		// the guess start only for a model that was read.
		screenFader.DOFade(0, 1).SetDelay(2.5f).OnComplete(() =>
		{
			if (tutorial)
			{
				FadeInOptionIcon();
			}
			else
			{
				StartGuess();
			}


		});

	}

	/// <summary>
	/// Animate toggles playback after half a second; clearing Pause while timerStart is set lets
	/// Update begin the countdown.
	/// </summary>
	void StartGuess()
	{
		StartCoroutine(Animate());
		Pause = false;
		timerStart = true;
		if (screenFader != null)
		{
			screenFader.raycastTarget = false;
		}
	}

	/// <summary>
	/// Shows the upload outcome on the loader, fades the uploading panel and reloads Playback after
	/// 1 second; RewardCallback does the same but returns to Choose.
	/// </summary>
	void TimesUpRewardCallback(bool success)
	{
		if (success)
		{
			loader.FinishLoading(LocalizationText.GetLocalizeTextByKey("Finished."));
		}
		else
		{
			loader.FinishLoading(LocalizationText.GetLocalizeTextByKey("Connection failed."));
		}

		uploadingPanel.DOFade(0, 0.5f).SetDelay(1);


		RestartPlaybackScene(1);
	}

	void RewardCallback(bool success)
	{
		if (success)
		{
			loader.FinishLoading(LocalizationText.GetLocalizeTextByKey("Finished."));
		}
		else
		{
			loader.FinishLoading(LocalizationText.GetLocalizeTextByKey("Connection failed."));
		}

		uploadingPanel.DOFade(0, 0.2f).SetDelay(2.5f);


		BackToChooseScene();
	}

	/// <summary>
	/// One random sprite is fetched per option; the option showing the build's own sprite gets
	/// Choice(true), each other gets Choice(false). Listeners go on the child Button, while
	/// correctButton records the outer option.
	/// </summary>
	void OptionSetup()
	{
		Sprite buildSprite = LXFMLData.Instance.buildSprite;

		answer = SpriteLibrary.GetAnswerData(buildSprite);

		List<Sprite> randomAnswers = SpriteLibrary.GetRandomAnswers(buildSprite, options.Length);


		for (int i = 0; i < options.Length; ++i)
		{
			options[i].transform.GetChild(0).GetComponent<Image>().sprite = randomAnswers[i];

			// check is it's the answer

			if (randomAnswers[i] == buildSprite)
			{
				options[i].transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => Choice(true));

				correctButton = options[i];
			}
			else
			{
				options[i].transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => Choice(false));
			}

		}
	}

	/// <summary>
	/// Counts wrong picks; each one lowers the star cap in CalculateResult.
	/// </summary>
	private int guessTry = 0;

	/// <summary>
	/// Set once the round ends so later clicks do nothing.
	/// </summary>
	bool busy = false;
	/// <summary>
	/// A wrong pick only plays feedback and counts the try, so the timer keeps running. A correct
	/// pick stops the timer, camera input and playback, then raises the right option 256 units over
	/// one second before rushing the build to its end with RushCallback.
	/// </summary>
	public void Choice(bool correct)
	{
		if (busy)
		{
			return;
		}

		if (!correct)
		{
			camControl._apply = false;

			wrongIcon.rectTransform.localScale = Vector3.zero;
			wrongIcon.color = new Color(1, 1, 1, 1);
			wrongIcon.rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
			wrongIcon.DOFade(0f, 0.5f).SetDelay(1);

			wrongChoiceCover.gameObject.SetActive(true);
			// The red cover fades in and out over wrongAnswerBlockDuration. Up to 1s it uses two
			// halves, the fade out starting after the first; above that it uses a 0.5s fade in
			// and a 0.5s fade out that starts at duration - 0.5.
			wrongChoiceCover.DOFade(0.5f, wrongAnswerBlockDuration <= 1f ? wrongAnswerBlockDuration / 2f : 0.5f);
			// When the fade out ends the cover is deactivated again.
			wrongChoiceCover.DOFade(0f, wrongAnswerBlockDuration <= 1f ? wrongAnswerBlockDuration / 2f : 0.5f).SetDelay(wrongAnswerBlockDuration <= 1f ? wrongAnswerBlockDuration / 2f : wrongAnswerBlockDuration - 0.5f).OnComplete(()=>{
				wrongChoiceCover.gameObject.SetActive(false);
			});

			GetComponent<AudioSource>().clip = error;
			GetComponent<AudioSource>().Play();
			guessTry++;
			return;
		}
		ExitBtn.SetActive(false);

		busy = true;

		Pause = true;

		camControl._apply = false;

		mngr.playing = false;

		TimesUp.rectTransform.localScale = Vector3.zero;
		correctIcon.rectTransform.localScale = Vector3.zero;

		correctIcon.color = new Color(1, 1, 1, 1);

		wrongChoiceCover.color = new Color(1, 1, 1, 0);
		wrongChoiceCover.gameObject.SetActive(true);

		correctButton.interactable = false;

		Vector3 origin = correctButton.GetComponent<RectTransform>().localPosition;

		uploadingPanel.raycastTarget = true;

		correctButton.GetComponent<RectTransform>().DOLocalMove(new Vector3(origin.x, origin.y + 256, 0), 1).OnComplete(() =>
		{
			CameraIdealDistance();
			// animation
			mngr.FinishUpRush(RushCallback);
			camControl.AutoSpin();
		});

		GetComponent<AudioSource>().clip = finish;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Example: totalTime 34, leftTime 17, buffer 0.15 give rate 0.5 / 0.85 ≈ 0.588 and score
	/// ceil(117.6) * 5 = 590. With three star images and no wrong tries, star = ceil(Lerp(0, 3,
	/// 0.588)) = ceil(1.76) = 2.
	/// </summary>
	void CalculateResult(out int star, out int score)
	{
		float rate;

		// A buffer of exactly 1 would divide by zero, so it means full rate at any time left.
		if (fullScoreBuffer != 1)
		{
			rate = Mathf.Clamp01((leftTime / totalTime) / (1f - fullScoreBuffer));
		}
		else
		{
			rate = 1f;
		}

		float maxStarLeft = Mathf.Max(1, stars.Length - guessTry);  // so minimum = 1 star

		score = Mathf.CeilToInt(rate * MaxScore / 5) * 5;

		star = Mathf.CeilToInt(Mathf.Lerp(0, maxStarLeft, rate));

		// A correct guess always gets at least 1 point and 1 star; only the time-out path passes
		// zeros to ResultFunc.
		if(score == 0)
		{
			score = 1;
		}

		if(star == 0)
		{
			star = 1;
		}

		star = Mathf.Clamp(star, 0, 6);



		// Tutorial rounds compute the result but log no analytics event.
		TutorialManager tutorialManager = FindObjectOfType<TutorialManager>();
		if(tutorialManager != null)
		{
			return;
		}

		AnalyticWrapper.LogEvent("CompletedGuess", 
			new KeyValuePair<string, string>("Try", (guessTry+1).ToString()), 
			new KeyValuePair<string, string>("TimeLeft", leftTime.ToString()),
			new KeyValuePair<string, string>("Stars", star.ToString()),
			new KeyValuePair<string, string>("Item", answer.itemName)
			);
			
	}
	
	/// <summary>
	/// With zero stars the grey arrow appears at once. Otherwise star i fades in from 1 + 0.5 * i
	/// seconds, so three stars start at 1, 1.5 and 2 seconds, and the last one starts the star
	/// gauge, or shows the arrow in tutorial.
	/// </summary>
	void ResultFunc(int score, int starNum)
	{



		screenFader.DOFade(1, 0.5f).OnComplete(()=>{});

		for (int i = 0; i < starsFail.Length; ++i)
		{
			starsFail[i].DOFade(1, 0.5f);
		}

		if (starNum == 0)
		{
			greyArrow.gameObject.SetActive(true);
			greyArrow.DOFade(1, 0.5f);
		}
		else
		{


			GetComponent<AudioSource>().clip = noise;
			GetComponent<AudioSource>().Play();



			for (int i = 0; i < starNum; ++i)
			{
				Image tmp = stars[i];
				// tmpI holds each loop index for its own callback, so only the last star's
				// completion acts.
				int tmpI = i;

				tmp.DOFade(1, 0.5f).SetDelay(1 + i * 0.5f).OnStart(() =>
				{

					tmp.GetComponent<AudioSource>().clip = starSound;
					tmp.GetComponent<AudioSource>().Play();



				}).OnComplete(() =>
				{
					// last star
					if (tmpI == starNum - 1)
					{

						if (!tutorial)
						{
							starGauge.AnimateProgress(starNum);
							// Removed again inside the handler, so handlers do not pile up.
							starGauge.OnAnimationCompleted += OnStarGaugeAnimationCompleted;
						}
						else
						{
							greyArrow.gameObject.SetActive(true);
							greyArrow.DOFade(1, 0.5f);
						}
					}
				});
			}

		}
		// GetInt returns 0 for a missing key, so the first result on a device only stores 1000 and
		// shows no interstitial; later results show one, the timed variant for one SDK type.
		if (PlayerPrefs.GetInt("Y_Is_Tutor") < 100) {
			PlayerPrefs.SetInt("Y_Is_Tutor", 1000);
		} else {
			if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.PANGOLIN) {
				CytarenSdk.Instance.ShowInterstitialTime ();
			} else { 
				CytarenSdk.Instance.ShowInterstitial ();
			}
			Debug.Log ("guanggao__________________________");
		}
		
	}

	void OnStarGaugeAnimationCompleted()
	{
		starGauge.OnAnimationCompleted -= OnStarGaugeAnimationCompleted;

		// A newly unlocked brick plays the unlock animation, which shows the arrow when it ends.
		if (ProgressionManager.newlyUnlockedBrickId != null)
		{
			ShowUnlockBrickAnimation();
		}
		else
		{
			greyArrow.gameObject.SetActive(true);
			greyArrow.DOFade(1, 0.5f);
		}
	}

	void ShowUnlockBrickAnimation()
	{
		// Subscribed before the coroutine starts, so completion reaches
		// OnUnlockAnimationCompleted, which shows the arrow.
		unlockBrickAnimation.OnAnimationCompleted += OnUnlockAnimationCompleted;

		StartCoroutine(PlayUnlockBrickAnimation());
	}

	/// <summary>
	/// After a one second wait the stars, empty slots and star gauge fade out so the unlock
	/// animation plays alone.
	/// </summary>
	IEnumerator PlayUnlockBrickAnimation()
	{
		yield return new WaitForSeconds(1);

		foreach (Image star in stars)
		{
			star.DOFade(0, 0.5f);
		}

		foreach (Image star in starsFail)
		{
			star.DOFade(0, 0.5f);
		}

		starGauge.GetComponent<CanvasGroup>().DOFade(0, 0.5f);

		unlockBrickAnimation.Play();
	}

	void OnUnlockAnimationCompleted()
	{
		greyArrow.gameObject.SetActive(true);
		greyArrow.DOFade(1, 0.5f);
	}

	void RushCallback()
	{

		int score;
		int starNum;

		// The first out is the star count, the second the score.
		CalculateResult(out starNum, out score);

		correctText.text = score.ToString() + " PTS";

		correctPanel.DOFade(0.75f, 0.5f).SetDelay(0.5f);

		correctText.rectTransform.DOScale(1f, 1f).SetDelay(0.7f).SetEase(Ease.OutBack);

		correctIcon.rectTransform.DOScale(1f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			camControl.StopSpin();



			// Scales to the size it already has, so it only waits 0.5 seconds before the results.
			correctIcon.rectTransform.DOScale(1f, 0.5f).OnComplete(() =>
			{
				ResultFunc(score,starNum);
			});



		});
	}

	/// <summary>
	/// Shows 0 PTS, the clock and Times Up, then holds for 2 plus 0.5 seconds before ResultFunc(0,
	/// 0) shows the grey arrow with no stars.
	/// </summary>
	void TimesUpCallBack()
	{
		AnalyticWrapper.LogEvent("GuessTimesUp", 
			new KeyValuePair<string, string>("Try", (guessTry+1).ToString()),			
			new KeyValuePair<string, string>("Item", answer.itemName)

			);

		int score = 0;

		correctText.text = score.ToString() + " PTS";

		correctPanel.DOFade(0.75f, 0.5f);

		correctText.rectTransform.DOScale(1f, 1f).SetDelay(0.7f).SetEase(Ease.OutBack);

		clock.gameObject.SetActive(true);

		clock.rectTransform.DOScale(1f, 1f).SetDelay(0.2f).SetEase(Ease.OutBack);

		TimesUp.rectTransform.DOScale(1f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			camControl.StopSpin();

			TimesUp.rectTransform.DOScale(1f, 0.5f).SetDelay(2).OnComplete(() =>
			{
				camControl.StopSpin();
				ResultFunc(0, 0);
			});
		});

	}

	/// <summary>
	/// Ends the round like a correct Choice and reveals the right option by raising it, but first
	/// clears the material on its picture and finishes with TimesUpCallBack. Update reaches it once
	/// because it clears timerStart first.
	/// </summary>
	void TimesUpFunc()
	{
		print("TimesUpFunc");
		ExitBtn.SetActive(false);

		busy = true;

		Pause = true;

		camControl._apply = false;

		mngr.playing = false;

		clock.rectTransform.localScale = Vector3.zero;
		TimesUp.rectTransform.localScale = Vector3.zero;
		correctIcon.rectTransform.localScale = Vector3.zero;

		correctIcon.color = new Color(1, 1, 1, 1);

		wrongChoiceCover.color = new Color(1, 1, 1, 0);
		wrongChoiceCover.gameObject.SetActive(true);

		correctButton.interactable = false;

		Vector3 origin = correctButton.GetComponent<RectTransform>().localPosition;

		uploadingPanel.raycastTarget = true;

		correctButton.transform.GetChild(0).GetComponent<Image>().material = null;

		correctButton.GetComponent<RectTransform>().DOLocalMove(new Vector3(origin.x, origin.y + 256, 0), 1).OnComplete(() =>
		{
			CameraIdealDistance();
			// animation
			mngr.FinishUpRush(TimesUpCallBack);
			camControl.AutoSpin();
		});


	}

	/// <summary>
	/// Uses the end height of the last entry in camControl.brick. Example: minDistance 10 and
	/// height 20 give 35; against an idealDistance of 30 it becomes 35 * 1.6 = 56. A smaller sum
	/// leaves it alone, so the distance only grows.
	/// </summary>
	void CameraIdealDistance()
	{
		float yValue = camControl.brick[camControl.brick.Length - 1].GetComponent<AnimBrick>().endPosition.y;
		if ((camControl.minDistance + yValue + 5) > camControl.idealDistance)
		{
			camControl.idealDistance = camControl.minDistance + yValue + 5;
			camControl.idealDistance *= 1.6f;
		}
	}

	void Update()
	{
		if (timerStart && !Pause)
		{
			leftTime -= Time.deltaTime;

			processBarCore.fillAmount = Mathf.Clamp01(leftTime / totalTime);

			if (leftTime <= 0)
			{
				timerStart = false;
				TimesUpFunc();

			}
		}
	}

	/// <summary>
	/// A build already at its end is rewound first; the playing flag is flipped rather than set.
	/// </summary>
	IEnumerator Animate()
	{
		yield return new WaitForSeconds(0.5f);
		if(Mathf.Approximately(mngr.currentTime, mngr.totalTime))
		{
			mngr.SetTime(0);
			mngr.currentTime = 0.0F;
		}
		mngr.playing = !mngr.playing;
	}

	/// <summary>
	/// Loads Choose directly, with no fade and no _lock check.
	/// </summary>
	public void OnCompletedGuess()
	{
		TutorialManager tutManager = FindObjectOfType<TutorialManager>();
		if (tutManager != null)
		{
			Debug.Log("[GuessManager]  OnCompletedGuess");
			tutManager.OnTutorialCompleted();

		}
		GetComponent<AudioSource>().clip = backClip;
		GetComponent<AudioSource>().Play();

		SceneManager.LoadScene("Choose");
	}

	public void OnCancelGuess()
	{
		AnalyticWrapper.LogEvent("CancelGuess");

		Exit();
	}

	public void Exit()
	{
		GetComponent<AudioSource>().clip = backClip;
		GetComponent<AudioSource>().Play();



		BackToChooseScene();
	}

	/// <summary>
	/// The first of BackToChooseScene or RestartPlaybackScene to run takes the lock, and later
	/// calls on this instance return at once, so one scene load is queued.
	/// </summary>
	bool _lock = false;
	void BackToChooseScene(float delay = 0)
	{
		if (_lock)
		{
			Debug.Log("BACL Locked");
			return;
		}




		_lock = true;

		screenFader.DOFade(1, 0.2f).SetDelay(delay).OnComplete(() =>{
			
			SceneManager.LoadScene("Choose");
			print("=================");
		});
	}

	void RestartPlaybackScene(float delay = 0)
	{


		if (_lock)
		{
			return;
		}


		_lock = true;

		screenFader.DOFade(1, 0.2f).SetDelay(delay).OnComplete(() =>
		{
			SceneManager.LoadScene("Playback");
		});
	}



	/// <summary>
	/// Links each option's saturation animation to the one after it through next, hooks
	/// OnSaturationFadeCompleted to the last one and plays the first; the tutorial guess starts
	/// only when the last one completes.
	/// </summary>
	public void FadeInOptionIcon()
	{
		UIImageSaturationAnimation previousAnim = null;
		for(int i = 0; i < options.Length; ++i)
		{
			var uiAnimation = options[i].GetComponent<UIImageSaturationAnimation>();

			if (previousAnim != null)
			{
				previousAnim.next = uiAnimation;
			}

			previousAnim = uiAnimation;

			if(i == options.Length - 1)
			{
				uiAnimation.OnCompleted += OnSaturationFadeCompleted;
			}
		}

		// Play first
		options[0].GetComponent<UIImageSaturationAnimation>().Play();
	}

	void OnSaturationFadeCompleted()
	{
		StartGuess();
	}




}



/// <summary>
/// Each frame moves this UI element to the mouse position, converted with the scale factor of the
/// parent canvas.
/// </summary>
public class GUIFollowCursor : MonoBehaviour
{
	void Update()
	{
		RectTransform pos = (RectTransform)transform;
		pos.anchoredPosition = PositionConverter.ScreenPointToUI(Input.mousePosition, GetComponentInParent<Canvas>().scaleFactor);
	}
}
