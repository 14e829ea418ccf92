using UnityEngine;

public class GameOver : MonoBehaviour 
{	
	// For sending notification
	private Notification message;
	private BoolNotification videoMessage;
	
	// Initialise
	void Start()
	{
		message = new Notification(NotificationType.OnPressedReturnToMenu);
		videoMessage = new BoolNotification(NotificationType.OnVideoShown, false);
	}
	
	////////////////////////////////
	
	// OnClick event specifically for mobile buttons
	void OnClick()
	{
		// check for current click input event null error
		if (UICamera.currentTouch != null && UICamera.currentTouch.current != null)
		{
			// Get the name of the UICamera's current touch event control
			string buttonName = UICamera.currentTouch.current.name;

			// Sends the notification for the play game event, also resets the UI
			if(buttonName == "PlayAgain")
			{
                // On phones Play Again goes through the rewarded video; the play-again
                // notification is posted only on other platforms.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) // Try to show incentivized ad.
                {
                    if (HZIncentivizedAd.isAvailable("continue-free"))
                    {
                        videoMessage.varBool = true;
                        HZIncentivizedAd.show("continue-free");
                    }
                    else
                    {
                        // With no ad available, a false video message is posted so listeners can
                        // go on without one.
                        videoMessage.varBool = false;
                    }
                    NotificationCenter.defaultCenter.postNotification(videoMessage);
                }
                else
                {
                    // The same Notification is reused by changing its type before each post.
                    message.type = NotificationType.OnPressedPlayAgain;
                    NotificationCenter.defaultCenter.postNotification(message);
                }
			}

			// Sends the notification for the return menu event
			else if(buttonName == "ReturnToMenu")
			{
				message.type = NotificationType.OnPressedReturnToMenu;
				NotificationCenter.defaultCenter.postNotification(message);
			}
			
		}//if touch event check not null
	}//on click function	
}
