/*
 * Scrolls a renderer's main texture offset while animation is switched on, shifting it by speed
 * times frame time on each enabled axis; StartAnimating and StopAnimating only flip the flag
 * Update checks.
 */
using UnityEngine;

public class AnimateMaterialOffset : MonoBehaviour
{
	public float speedX = 1f;
	public float speedY = 1f;
	
	public bool animateX = true;
	public bool animateY;
	
	public bool animateOnStart;
	
	protected Material mat;
	
	protected bool isAnimating;
	
	public void Start()
	{
		mat = GetComponent<Renderer>().material;
		
		if(animateOnStart)
			StartAnimating();
	}
	
	public void Update()
	{
		if(isAnimating)
		{
			var offset = mat.mainTextureOffset;
			
			if(animateX)
				offset.x -= speedX * Time.deltaTime;
			
			if(animateY)
				offset.y -= speedY * Time.deltaTime;
			
			// The C# remainder keeps the sign, so an offset that has drifted to -1.25 becomes
			// -0.25, which keeps each value within (-1, 1).
			offset.x = offset.x % 1;
			offset.y = offset.y % 1;
			
			mat.mainTextureOffset = offset; 
		}
	}
	
	public void StartAnimating()
	{
		isAnimating = true;
	}
	
	public void StopAnimating() 
	{
		isAnimating = false;
	}
}
