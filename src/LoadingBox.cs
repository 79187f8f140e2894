/*
 * Animates a radial loading fill that grows to full clockwise, then shrinks back
 * counter-clockwise, and repeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBox : MonoBehaviour
{
	public float speed = 0.1f;
	public float brightness = 1f;
	public float saturation = 1f;

	private Image img;

	private float timer;
	private int timeDirection = 1;

	// Use this for initialization
	void Start ()
	{
		img = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With speed 0.1 each sweep takes about ten seconds.
		timer += Time.deltaTime * timeDirection * speed;
		img.fillAmount = timer;

		if (timer > 1 && img.fillClockwise)
		{
			timeDirection = -1;
			img.fillClockwise = false;
		}

		if (timer < 0 && !img.fillClockwise)
		{
			timeDirection = 1;
			img.fillClockwise = true;
		}
	}
}
