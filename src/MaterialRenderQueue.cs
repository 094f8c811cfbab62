/*
 * On Awake, sets the material's render queue to renderQueue, or, when that is -1, to the current
 * queue plus renderQueueOffset.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class MaterialRenderQueue : MonoBehaviour
{
	public int renderQueueOffset = 0;
	public int renderQueue = -1;

	public void Awake()
	{
		if(GetComponent<Renderer>().material == null) 
		{
			return;
		}
		
		if(renderQueue == -1)
		{
			renderQueue = GetComponent<Renderer>().material.renderQueue + renderQueueOffset;
		}

		GetComponent<Renderer>().material.renderQueue = renderQueue;
	}
}
