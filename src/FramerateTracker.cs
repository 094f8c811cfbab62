/*
 * Averages frames per second over intervals of updateInterval seconds and writes the result,
 * coloured by threshold, into the attached GUIText. Every frame it also moves that text so that it
 * stays right-aligned to the screen edge. Start disables the component when no GUIText exists.
 */
using UnityEngine;

public class FramerateTracker : MonoBehaviour
{
	public float updateInterval = 0.5f;
	private float accum   = 0;    
	private int   frames  = 0; 
	private float timeleft;
	
	void Start()
    {
       if(!GetComponent<GUIText>())
	       {
	          Debug.Log("FramerateTracker needs a GUIText component!");
	          enabled = false;
	          return;
	       }
	       timeleft = updateInterval;  
   }
	
	void Update()
   {
       timeleft -= Time.deltaTime;
       // Each frame adds its instantaneous rate, scaled by the time scale, to the sum. Dividing
       // that sum by the frame count then gives the mean rate for the interval.
       accum += Time.timeScale/Time.deltaTime;
       ++frames;
       
       // Interval ended - update GUI text and start new interval
       if( timeleft <= 0.0 )
       {
           // display two fractional digits (f2 format) 
           float fps = accum/frames;
           string format = System.String.Format("{0:F2} FPS",fps);
           GetComponent<GUIText>().text = format;
           
           // Rates below 10 FPS show red, 10 up to 30 show yellow, and 30 or more show green.
           if(fps < 10)
               GetComponent<GUIText>().material.color = Color.red;
           else 
               if( fps < 30)
                   GetComponent<GUIText>().material.color = Color.yellow;
               else
                   GetComponent<GUIText>().material.color = Color.green;
           timeleft = updateInterval;
           accum = 0.0f;
           frames = 0;
       }
		
		GUIStyle style = new GUIStyle();
		style.font = GetComponent<GUIText>().font;
		
		Vector2 size = style.CalcSize(new GUIContent(GetComponent<GUIText>().text));
		
		GetComponent<GUIText>().pixelOffset = new Vector2(Screen.width - size.x, GetComponent<GUIText>().pixelOffset.y); 
   }
}
