using UnityEngine;

public class HowToPlayEventHandler : MonoBehaviour 
{
	public AudioSource ClickAudio;
	
	void Start()
	{
		// Setup reference event handle to the UI Camera for UI events recieving
		UICamera.genericEventHandler = gameObject;
	}
	
	////////////////////////////////
	
	// OnClick event specifically for mobile buttons
	void OnClick()
	{
		ClickAudio.Play();
		// Cleared before loading so the game scene does not fade in.
		SingletonPlayerPref.Instance.ShouldFadeIn = false;
		
		// Nullify the generic event handler
		UICamera.genericEventHandler = null;
		
		// Load back to main menu
		Application.LoadLevel("GamePlay");
	}
}
