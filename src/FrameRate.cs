using UnityEngine;
using UnityEngine.UI;

public class FrameRate : MonoBehaviour {
	
	public float updateInterval = 0.5F;
	
	private float accum = 0; // FPS accumulated over the interval
	private int   frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	public Text _fpsCounter;
	
	void Start()
	{
		timeleft = updateInterval;  
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;

		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			float _fps = accum/frames;

			_fpsCounter.text = string.Format("{0:F2} FPS",_fps);

			if (_fps < 10)
				_fpsCounter.color = Color.red;
			else if (_fps < 30)
				_fpsCounter.color = Color.yellow;
			else _fpsCounter.color = Color.green;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}	
}
