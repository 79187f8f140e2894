/*
 * Drives a numeric countdown overlay as a small state machine. A caller starts it with
 * SetState(CountingDown, seconds), and Update ticks the timer and refreshes the label whenever the
 * whole-second value changes. When the timer runs out, it moves to Fade if a fade image is set, or
 * straight to Complete otherwise. Fade raises the image's alpha over about one second and then
 * ends in Complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownScreen : MonoBehaviour
{
    public Text countdownText;
	public Image toFade;

    private float timer;
    private int prevTime;
	private float initialAlpha;

    private Color c;

    public State state;

    public enum State
    {
        None,
        CountingDown,
        Fade,
        Complete
    }

    /// <summary>
    /// Caches the fade image's starting colour and alpha so each new countdown can reset the image
    /// to them.
    /// </summary>
    void Awake()
    {
	    if(toFade != null)
		{
            c = toFade.color;
            initialAlpha = toFade.color.a;
        }
    }

    public void SetState(State state, float timer)
    {
        this.state = state;
        switch (state)
        {
            case State.CountingDown:
		        countdownText.gameObject.SetActive(true);
		        gameObject.SetActive(true);
		        this.timer = timer;

		        if(toFade!= null)
		        {
		            c.a = initialAlpha;
		            toFade.color = c;
		        }

		        // Truncates the start value, so a timer of 3.7 first shows 3, and the next Update
		        // recomputes it as 4.
		        prevTime = (int)timer;
		        countdownText.text = prevTime.ToString();
		        break;
	        case State.Fade:
		        this.timer = 1;
		        countdownText.gameObject.SetActive(false);
		        break;
	        case State.None:
		        gameObject.SetActive(false);
		        break;
	        case State.Complete:
		        countdownText.gameObject.SetActive(false);
		        break;
        }
    }

    void Update ()
    {
        switch (state)
        {
            case State.CountingDown:
                timer -= Time.deltaTime;

                // Adding one before truncating gives a ceiling-like count: with 2.4 seconds left
                // the label reads 3, and it reads 0 only once the timer has dropped below zero.
                int currentTime = ((int) (timer + 1f) );
                if (currentTime != this.prevTime)
                {
                    prevTime = currentTime;
                    countdownText.text = prevTime.ToString();
                }

                if (timer < 0f)
                {
                    if(this.toFade != null)
                        SetState(State.Fade, 1);
                    else
                        SetState(State.Complete, 0);
                }

                break;
            case State.Fade:
	            c = toFade.color;
                timer -= Time.deltaTime;

                // The timer runs from 1 down to 0 and Lerp clamps its factor, so alpha climbs from
                // the cached initial value to fully opaque over roughly one second.
                c.a = Mathf.Lerp(1, initialAlpha ,timer);

                toFade.color = c;

                if (timer < 0f)
                {
                    SetState(State.Complete, 0);
                }
                break;
            case State.None:
            default:
                break;
        }
    }
}
