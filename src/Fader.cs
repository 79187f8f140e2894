/*
 * Fades a full-screen black Image in or out with coroutines, chosen at Start by onStartCall or
 * started by other code. The logo sequence starts loading the main scenes additively with
 * activation held back, then fades in and waits displayTime seconds. It then fades to black while
 * revealing an eyes image and wipes that image's fill. Finally it sets loadScene, so the loader
 * activates the scenes, makes the last one active and unloads the scene it started from.
 */
using System.Collections;
using System.Collections.Generic;
using WELVEREN;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class Fader : MonoBehaviour
{
	private bool loadScene = false;
	/// <summary>
	/// Loaded in this order; once loading ends, the last name becomes the active scene.
	/// </summary>
	static List<string> mainScenes = new List<string>()
	{
		"MainUI",
		"TheHouse_Scene"
	};

	public int fadeInDelay;
	public int displayTime;
	public float fadeTime = 2f;

	public enum OnStartCall {Nothing, FadeIn, FadeLogoInAndOut, FadeOut};
	public OnStartCall onStartCall;

	public Image eyes;
	private Image img;
	private float alpha;

	// Use this for initialization
	void Start()
	{
		img = GetComponent<Image>();
		switch (onStartCall)
		{
			case OnStartCall.Nothing:
			default:
				break;
			case OnStartCall.FadeIn:
				StartCoroutine(FadeIn());
				break;
			case OnStartCall.FadeLogoInAndOut:
				StartCoroutine(FadeLogoInAndOut());
				break;
			case OnStartCall.FadeOut:
				StartCoroutine(FadeOut());
				break;
		}
	}

	public IEnumerator FadeLogoInAndOut()
	{
		// Reset before the loader starts, so the loader keeps waiting until the whole fade
		// sequence finishes.
		loadScene = false;
		yield return new WaitForSeconds(0.2f);
		Debug.Log("Starting load." + Time.time);
		StartCoroutine(LoadScenesAsync(mainScenes));
		Debug.Log("Beginning fade");
		yield return FadeIn();
		Debug.Log("Fade in complete. Beginning display.");
		yield return new WaitForSeconds(displayTime);
		Debug.Log("Display complete. Fading out" + Time.time);
		yield return FadeOutWithEyes();
		Debug.Log("Fade out complete." + Time.time);
		loadScene = true;
	}

	public void StartFadeInCoroutine()
	{
		StartCoroutine(FadeIn());
	}

	public void Clear()
	{
		img.enabled = false;
	}

	public IEnumerator FadeIn()
	{
		img.enabled = true;
		img.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		alpha = 1.0f;
		yield return new WaitForSeconds(fadeInDelay);

		while (alpha > 0f)
		{
			// Alpha drops by frame time over fadeTime, so with fadeTime 2 a 60 fps fade takes
			// about 120 frames; any overshoot below zero is cleared after the loop.
			alpha -= (Time.deltaTime / fadeTime);
			img.color = new Color(0f, 0f, 0f, alpha);
			yield return null;
		}

		img.color = new Color(0f, 0f, 0f, 0f);
		img.enabled = false;
	}

	public IEnumerator FadeOut(float overrideSpeed = 1)
	{
		// Only the Start-driven fade out waits fadeInDelay and hides the parent at the end; calls
		// from other code skip both.
		if (onStartCall == OnStartCall.FadeOut)
		{
			yield return new WaitForSeconds(fadeInDelay);
		}
		
		img.enabled = true;
		img.color = new Color(0.0f, 0.0f, 0.0f, 0f);
		alpha = 0f;

		while (alpha < 1f)
		{
			// overrideSpeed scales the rate: a value of 2 halves the fade time, so with fadeTime 2
			// the fade completes in about one second.
			alpha += (Time.deltaTime / fadeTime * overrideSpeed);
			img.color = new Color(0f, 0f, 0f, alpha);
			yield return null;
		}
		SoundManager.instance.PlayLogoSceneSounds();
		img.color = new Color(0f, 0f, 0f, 1);

		if (onStartCall == OnStartCall.FadeOut)
		{
			transform.parent.gameObject.SetActive(false);
		}
	}

	public IEnumerator FadeOutWithEyes()
	{
		img.enabled = true;
		img.color = new Color(0.0f, 0.0f, 0.0f, 0f);
		alpha = 0f;

		while (alpha < 1f)
		{
			alpha += (Time.deltaTime / fadeTime);
			img.color = new Color(0f, 0f, 0f, alpha);
			eyes.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}
		
		img.color = new Color(0f, 0f, 0f, 1f);
		eyes.color = new Color(1f, 1f, 1f, 1f);

		float timer = 1;
		yield return new WaitForSeconds(0.9f);
		while (timer > 0f)
		{
			eyes.fillAmount = timer;
			// The fill drains at ten units per second, so the eyes wipe away in about a tenth of a
			// second after the 0.9 second hold.
			timer -= Time.deltaTime * 10;
			yield return null;
		}

		eyes.fillAmount = 0f;
	}

	private IEnumerator LoadScenesAsync(List<string> namesOfScenesToLoad)
	{
		Scene originalScene = SceneManager.GetActiveScene();

		List<AsyncOperation> sceneLoads = new List<AsyncOperation>();

		for (int i = 0; i < namesOfScenesToLoad.Count; i++)
		{
			AsyncOperation load = SceneManager.LoadSceneAsync(namesOfScenesToLoad[i], LoadSceneMode.Additive);
			// Holding activation keeps each load paused near completion until loadScene turns
			// true.
			load.allowSceneActivation = false;
			sceneLoads.Add(load);
		}

		while (!loadScene)
			yield return null;

		Debug.Log("LoadScene True");

		for (int i = 0; i < sceneLoads.Count; i++)
		{
			// Scenes are activated one at a time, and each must finish before the next one starts.
			sceneLoads[i].allowSceneActivation = true;
			while (!sceneLoads[i].isDone)
			{
				yield return null;
			}
		}
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(namesOfScenesToLoad[namesOfScenesToLoad.Count - 1]));
		// Unloads the scene that was active when loading began, which stops being active once the
		// last loaded scene takes over.
		AsyncOperation sceneUnloading = SceneManager.UnloadSceneAsync(originalScene);
		Debug.Log("Loading?");

		while (!sceneUnloading.isDone)
		{
			yield return null;
		}

		Debug.Log("Loaded");
	}
}
