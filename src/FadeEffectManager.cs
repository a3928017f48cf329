/*
 * Draws a full-screen texture whose alpha Update drifts by fadeDir*fadeSpeed per second, starting
 * at 0 and falling. Setting m_bFadeIn or m_bFadOut flips the direction once and clears the flag.
 * m_bStop pins alpha at 0.5 and saves the old value, which comes back when it is cleared.
 */
using UnityEngine;

public class FadeEffectManager : MonoBehaviour {
	public float alpha;
	private float fadeDir = 1.0f;
	public Texture2D fadeInTexture;
	public float wait_time;
	public bool m_bFadeIn;
	public bool m_bFadOut;
	public bool m_bStop;

	public float tempalpha;
	public bool m_balphainit;
	public float fadeSpeed = 0.3f;
	public int drawDepth = -1000;
	
	void OnGUI()
	{
		StopState();
		Color tmp = GUI.color;
		tmp.a = alpha;
		GUI.color = tmp;
		
		GUI.depth = drawDepth;
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height ),fadeInTexture );
		GUI.Label (new Rect (0,0,1000,1000),"lalala");
		
	}

	/// <summary>
	/// Runs from OnGUI, so the 0..1 clamp applies only while not stopped. Update can push alpha
	/// past the range between draws.
	/// </summary>
	void StopState()
	{
		if(m_bStop)
		{
			if(m_balphainit == false)
			{
				tempalpha = alpha;
				m_balphainit= true;		
			}
			alpha = 0.5f;

		}
		else
		{
			if(m_balphainit)
			{
				m_balphainit= false;
				alpha = tempalpha;
			}

			alpha = Mathf.Clamp01(alpha);

		}
		
	}
	public void fadeIn()
	{
		fadeDir		= 1.0f;
		m_bFadeIn = false;
	}
	
	public void fadeOut()
	{
		fadeDir	= -1.0f;		
		m_bFadOut = false;
	}
	// Use this for initialization
	void Start () {
		alpha = 0f;
		fadeOut();
	}
	
	// Update is called once per frame
	void Update () {
		// Once a frame: OnGUI runs on every GUI event, several times a frame.
		alpha += fadeDir * fadeSpeed * Time.deltaTime;
		if(m_bFadOut)
		{
		
			fadeOut ();
	
		}
		if(m_bFadeIn)
		{
	
			fadeIn ();

		}
	}
}
