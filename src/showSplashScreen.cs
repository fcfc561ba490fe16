/*
 * Fades the image's alpha down by 0.5 per second, starts loading ads when it reaches zero, then
 * fades it back up and loads scene 1 once it is fully opaque. From alpha 1 each phase takes about
 * two seconds.
 */
using UnityEngine;

using UnityEngine.UI;

public class showSplashScreen : MonoBehaviour 
{
	public Image image;
	float alpha;
	bool fading_in, fading_out;

	void Start () 
	{
		fading_in = true;
	}

	void Update () 
	{

		if(fading_in)
		{
			Color c = image.color;
			c.a-= Time.deltaTime*0.50f;
			image.color=c;

			if(c.a<=0)
			{
				fading_in = false;
				fading_out = true;

				ShowAds.loadAds();
			}
		}
		else if(fading_out)
		{
			
			Color c = image.color;
			c.a+= Time.deltaTime*0.50f;
			image.color=c;

			if(c.a>=1)
			{
				Application.LoadLevel(1);
			}
		}
	}
}
