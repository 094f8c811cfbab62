/*
 * Hides the text renderer for two seconds, then shows "Loading" with one to three dots, changing
 * every 0.3 seconds while the object is active.
 */
using UnityEngine;
using System.Collections;

public class LoadingText : MonoBehaviour {
	private TextMesh textMesh;
	private int count = 1;
	
	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh>();
		StartCoroutine("PlayStringAnim");
		gameObject.GetComponent<Renderer>().enabled = false;
	}

	IEnumerator PlayStringAnim (){
		yield return new WaitForSeconds(2);
		gameObject.GetComponent<Renderer>().enabled = true;
		while ( gameObject.activeInHierarchy ){
			// Since count starts at 1, the first text shown has two dots.
			count++;
			if ( count > 3 ){
				count = 1;
			}

			string dots = string.Empty;
			for (int i = 1; i <= count; i++ ){
				dots += ".";
			}
			textMesh.text = "Loading" + dots;
			yield return new WaitForSeconds(.3f);
		}
	}
}
