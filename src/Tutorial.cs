/*
 * Shows tutorial images one at a time in a rect fitted above the banner. A click advances and
 * Escape goes back; leaving either end loads Title.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour 
{
	public Texture2D[] images;
	Rect rect;

	int idx;

	void Start() {  
		float height = Screen.height - Const.banneroffset;
		// Keeps a width-to-height ratio of 0.818, centred horizontally.
		float width = height * 0.8181818f;
		rect = new Rect( (Screen.width - width) * 0.5f, 0, width, height );

		idx = 0;
	}

	void Update() {
		if(Input.GetMouseButtonDown( 0 )) {
			if(idx == images.Length-1) {
				Application.LoadLevel( "Title" );
			} else
				idx++;
		}
		if(Input.GetKeyDown( KeyCode.Escape )) {
			if(idx == 0) {
				Application.LoadLevel( "Title" );
			} else
				idx--;
		}
	}

	void OnGUI() {
		GUI.DrawTexture( rect, images[idx] );
	}
}
