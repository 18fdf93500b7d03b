/*
 * Draws a splash image and a progress bar with a cover over it through immediate-mode GUI, and
 * survives scene loads. A static flag keeps only the first instance; later ones destroy themselves
 * in Awake. SetWidthPercentage clamps and stores the progress, and OnGUI rebuilds both rects from
 * the screen size every frame before drawing.
 */
using UnityEngine;

public class LoadingBarGUITexture : MonoBehaviour {
	public Texture splashTexture;
	public Texture barTexture;
	public Texture barCoverTexture;
	
	public float initialWidth;
	public float initialHeight;
	
	/// <summary>
	/// -1 means the scaled bar x has not been captured yet; the first value is reused from then on,
	/// so it does not follow later resizes.
	/// </summary>
	float _initialX = -1;
	float _lastProgress;
	
	Rect spashRect = new Rect(-512,-384,1024,768);
	Rect barRect = new Rect(-120.8f,-300,254.92f,26);
	Rect barCoverRect = new Rect(-120.8f,-300,254.92f,26);

	bool doShowBar = true;
	static bool shownAlready = false;

	void Awake()
	{
		if( shownAlready ) {
			Destroy( gameObject );
			return;
		}
		
		shownAlready = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		useGUILayout = false;
		
		setUpSplashRect();
		setUpBarRects();	
		
		DontDestroyOnLoad( gameObject );		
	}
	
	void setUpBarRects() {
		
		Rect barTextureRect = new Rect( -120.8f, -300, 254.92f, 26 );
		
		float aspect = barTextureRect.width/barTextureRect.height;
		
		// The ratios map the authoring size to the current screen; an initialWidth of 1024 on a
		// 2048-pixel screen gives 0.5, which doubles the bar width to 509.84.
		float ratioWidth = initialWidth / Screen.width;
		float ratioHeight = initialHeight / Screen.height;

		float height = barTextureRect.height / ratioHeight;
		float width = barTextureRect.width / ratioWidth;
		
		float x = barTextureRect.x / ratioWidth;
		float y = barTextureRect.y / ratioHeight;
		
		if (_initialX == -1) {
			_initialX = x;
		}

		// The bar sits at 90% of the screen height, placed relative to the horizontal centre.
		barRect = new Rect(_initialX,Screen.height*0.9f,width,height);
		barRect.x += Screen.width/2f;
		
		// The cover moves right by progress times the scaled bar width. Progress 0.5 at the
		// authoring size gives 127.46.
		barCoverRect = new Rect(_initialX + _lastProgress*width,Screen.height*0.9f,width,height);
		barCoverRect.x += Screen.width/2f;
	}
	
	void setUpSplashRect() {
		Rect splashTextureRect = new Rect(-1000,-270,2000,540);
		float aspect = splashTextureRect.width/splashTextureRect.height;

		// The splash is a fixed 258 by 94 rect centred on the screen whatever its size.
		float width = 258;
		float height = 94;
		float x = -width * 0.5f;
		float y = -height * 0.5f;
		
		spashRect = new Rect(x,y,width,height);
		spashRect.x += Screen.width * 0.5f;
		spashRect.y += Screen.height * 0.5f;
	}
	
	public void SetWidthPercentage(float p) {
		p = Mathf.Clamp01(p);
		_lastProgress = p;
		setUpBarRects();
	}
	
	public bool visible {
		get { return doShowBar; }
		set { doShowBar = value; }
	}
	
	void OnGUI () {
		if( !doShowBar ) return;

		setUpBarRects();
		setUpSplashRect();

		GUI.DrawTexture(spashRect,splashTexture);
		GUI.DrawTexture(barRect,barTexture);
		GUI.DrawTexture(barCoverRect,barCoverTexture);
	}


}
