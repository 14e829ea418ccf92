using UnityEngine;

/// <summary>
/// Drives the chasing creature along -z from FixedUpdate, mirroring FenceBehaviour's speed states
/// and adding animation changes for run, hit back, idle and death.
/// </summary>
public class EnemyBehaviour : MonoBehaviour 
{
	// Shadow game object
	public GameObject ShadowTexture;

	// Enemy Speeds
	public float EditableSpeed = 10f;
	public float Speed = 10f;
	public float EditableTouchSpeed;
	public float MaxSpeed;
	public float FinalSpeed;			

	// Ray hit event
	private RaycastHit hit;

	// Vectors
	private Vector3 lastEnemyPos;
	private Vector3 enemyDir;

	private float timeForStop;
	private float timeForNormalize;
	private float timeForSpeed;
	private float timeForMaxSpeed;

	private bool touchedScreen;
	private bool CanIncrementSpeed;

	// Enemy Stats
	private bool playerDestroyed;
	private bool playerHitBack;
	private bool returnToNormal;
	private bool isDead;

	// Events for entities
	private Transform transformComponent;
	private Rigidbody EnemyRigidbodyComponent;
	private Animation EnemyAnimationComponent;

	// When player hurt, boost the enemy up
	public float SpeedIncrement = 5.0f;

	// Specific limit settings for the character speed
	public float MaxSpeedLimiter = 25.0f;

	// States for animation speed 
	public float GallopAnimationSpeed = 0.8f;
	public float HitAnimationSpeed = 3.0f;
	public float GameOverAnimationSpeed = 0.8f;

	// Speed for enemy to set back once player lost a health
	private float backHitSpeed = 5.0f;

	// Speed for enemy to set back once player repositioned to center from side hit
	private float sideHitSpeed = 10.0f;


	//////////////////////////////////

	public void ForceSide()
	{
		EnemyRigidbodyComponent.AddForce(new Vector3(80.0f, 0.0f, 0.0f), ForceMode.Impulse);
	}

	// Use this for initialization
	void Start () 
	{
		MaxSpeed = MaxSpeedLimiter;
		timeForSpeed = 0.0f;
		timeForMaxSpeed = 0.0f;
		// FinalSpeed is normally zero here, so the pushing force starts at zero and only grows
		// once FixedUpdate copies FinalSpeed into enemyDir.z.
		enemyDir = new Vector3(0.0f, 0.0f, -FinalSpeed);
		CanIncrementSpeed = false;

		transformComponent = this.transform;
		
		lastEnemyPos = transformComponent.position;
		EnemyRigidbodyComponent = gameObject.GetComponent<Rigidbody>();

		EnemyAnimationComponent = gameObject.GetComponent<Animation>();

		// These clip names must exist on the Animation component, or the indexer returns null and
		// Start fails.
		EnemyAnimationComponent["Run"].speed = GallopAnimationSpeed;
		EnemyAnimationComponent["Hit Back"].speed = HitAnimationSpeed;
		EnemyAnimationComponent["Idle"].speed = GameOverAnimationSpeed;		
	}

	////////////////////////////////

	public const float SMOOTH_STOP = 0.02f;
	public const float TIME_THRESHOLD = 1.0f;
	public const float TIME_TO_STOP = 0.5f;
	
	////////////////////////////////
	
	void OnEnable()
	{
		// Each listener added here is removed in OnDisable, so an object that is pooled and
		// re-enabled does not register twice.
		NotificationCenter.defaultCenter.addListener(OnTouchedScreen, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.addListener(OnSpeedUp, NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.addListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);			
		NotificationCenter.defaultCenter.addListener(OnPlayerHitFromBack, NotificationType.OnPlayerHitFromBack);
	}
	
	void OnDisable()
	{
		NotificationCenter.defaultCenter.removeListener(OnTouchedScreen, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.removeListener(OnSpeedUp, NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.removeListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);			
		NotificationCenter.defaultCenter.removeListener(OnPlayerHitFromBack, NotificationType.OnPlayerHitFromBack);
	}

	////////////////////////////////

	// LateUpdate is called once per frame
	void LateUpdate () 
	{
		// Ray functions for the barrier and fences so that they
		// collide with the enemy if it gets too close
		Vector3 top = transformComponent.position;
		
		Vector3 direction = transformComponent.TransformDirection(Vector3.forward);
		
		float distance = Vector3.Distance(lastEnemyPos, top);
		
		if (distance > 0)
		{
			// The ray is cast only as far as the object moved since the last clear frame, so only
			// a player it passed through is caught.
			if (Physics.Raycast(top, direction, out hit, distance))
			{
				if (hit.transform.tag == "Player")
				{
					// Snaps to z = 5 when the player was struck; lastEnemyPos is left unchanged so
					// the same span is tested again next frame.
					transformComponent.position = new Vector3(transformComponent.position.x, transformComponent.position.y, 5.0f);
				}
			}
			else
			{
				lastEnemyPos = top;
			}
		}
	}
	
	////////////////////////////////
	
	public bool PlayerIsDead
	{
		get{ return playerDestroyed; }
		set{ playerDestroyed = value; }
	}
	
	////////////////////////////////
	
	public bool TouchedScreen
	{
		get{ return touchedScreen; }
		set{ touchedScreen = value; }
	}
	
	////////////////////////////////
	
	// FixedUpdate is called once per physics step
	void FixedUpdate () 
	{
		if (!playerDestroyed)
		{
			if (!animation.IsPlaying("Hit Back") && !animation.IsPlaying("Run"))
				EnemyAnimationComponent.CrossFade("Run", 0.2f, PlayMode.StopAll);

			// Force uses last step's enemyDir, since enemyDir.z is only updated at the end of this
			// method.
			EnemyRigidbodyComponent.AddForce(enemyDir, ForceMode.Acceleration);

			// Three states: normal chase, a hit-back slowdown, then a return-to-normal ease; each
			// later state runs to completion before handing back.
			if (!playerHitBack && !returnToNormal)
			{
				// When player touches screen, speed towards the max speed
				if (touchedScreen)
				{
					// Once the boosted Speed reaches the cap, the cap moves to Speed plus one
					// increment, e.g. Speed 25, increment 5 gives a cap of 30.
					if (Speed >= MaxSpeedLimiter)
					{
						// Check if the max speed is greater than Maxspeed loop to increment properly
						MaxSpeedLimiter = Speed + SpeedIncrement;
					}
					
					if (MaxSpeedLimiter > MaxSpeed)
					{
						MaxSpeed = MaxSpeedLimiter;
						timeForMaxSpeed = 0.0f;
					}
					
					timeForMaxSpeed += Time.deltaTime;
					
					// Lerp runs for one second of touch time from the current FinalSpeed towards
					// the cap; after that MaxSpeed holds the last value reached.
					if (timeForMaxSpeed < TIME_THRESHOLD)
					{
						EditableTouchSpeed = Mathf.Lerp(FinalSpeed, MaxSpeedLimiter, timeForMaxSpeed); 
					}
					else
					{
						MaxSpeed = EditableTouchSpeed;
					}
				}
				else
				{
					// Releasing the touch drops the touch speed to zero, so FinalSpeed falls back
					// to EditableSpeed below.
					timeForMaxSpeed = 0.0f;
					EditableTouchSpeed = 0.0f;
				}


				// Increment the enemies speed when a speed up is received
				if (CanIncrementSpeed)
				{

					if (!touchedScreen)
					{
						timeForSpeed += Time.deltaTime;	

						// Without a touch the increment is eased in over one second, e.g. 10 to 15
						// at timeForSpeed 0.5 gives 12.5.
						if (timeForSpeed < TIME_THRESHOLD)
						{
							EditableSpeed = Mathf.Lerp(Speed, Speed + SpeedIncrement, timeForSpeed); 
						}
						else
						{
							Speed += SpeedIncrement;
							timeForSpeed = 0.0f;
							CanIncrementSpeed = false;
						}
					}
					else
					{
						// While touching, the increment is applied at once because FinalSpeed
						// follows the touch speed instead.
						EditableSpeed += SpeedIncrement;
						Speed += SpeedIncrement;
						CanIncrementSpeed = false;
					}
					
				}
				
				if (touchedScreen)
					FinalSpeed = EditableTouchSpeed;
				else
					FinalSpeed = EditableSpeed;
			}
			else if (!returnToNormal)
			{
				// Steps by a fixed 0.02 per physics step, so the slowdown lasts 50 steps whatever
				// the frame rate.
				timeForStop += SMOOTH_STOP;
				
				// Smoothely move the player back to original position through lerping
				if (timeForStop < TIME_THRESHOLD)
				{
					FinalSpeed = Mathf.Lerp(FinalSpeed, backHitSpeed, timeForStop); 
					EnemyRigidbodyComponent.velocity = enemyDir; // stops the fences from going right when the player hits them from back
				}
				else if (timeForStop >= TIME_THRESHOLD)
				{
					playerHitBack = false;
					returnToNormal = true;
					timeForStop = 0.0f;
				}		
			}
			else if (!playerHitBack)
			{
				timeForNormalize += SMOOTH_STOP;
				
				// Smoothely move the player back to original position through lerping
				if (timeForNormalize < TIME_THRESHOLD)
				{
					FinalSpeed = Mathf.Lerp(FinalSpeed, sideHitSpeed, timeForNormalize); 
				}
				else
				{
					timeForNormalize = 0.0f;
					returnToNormal = false;
				}
			}
			
			
		}
	
		else
		{
			if (!isDead && playerDestroyed)
			{
				EnemyAnimationComponent.CrossFade("Idle", 0.2f, PlayMode.StopAll);
			}
		
			// Holding velocity at enemyDir means only the easing below slows the creature after
			// the player dies.
			EnemyRigidbodyComponent.velocity = enemyDir;
			
			// Grows by deltaTime * 0.02 per step, so reaching 0.5 takes about 25 seconds of play
			// time.
			timeForStop += Time.deltaTime * SMOOTH_STOP;
			
			// Enemy decelerates when the player is removed from enemy view
			if (timeForStop < TIME_TO_STOP)
			{
				FinalSpeed = Mathf.Lerp(FinalSpeed, 0.0f, timeForStop); 
			}		
		}
			
		enemyDir.z = -FinalSpeed;		
	}//fixed update
	
	////////////////////////////////
	
	void OnBecameInvisible()
	{
		EnemyRigidbodyComponent.velocity = Vector3.zero;
		EnemyRigidbodyComponent.angularVelocity = Vector3.zero;
		
		// Deactivated rather than destroyed; OnDisable then removes all listeners.
		gameObject.SetActive(false);
	}
	
	////////////////////////////////	
	
	public void Destroyed()
	{
		// Enemy statues
		isDead = true;
		
		ShadowTexture.SetActive(false);
		
		// Death only sets isDead; the idle cross-fade in FixedUpdate is skipped after this.
		EnemyAnimationComponent.CrossFade("Death", 0.2f, PlayMode.StopAll);
	}
	
	////////////////////////////////
	
	public void PlayHitBackAnimation()
	{
		EnemyAnimationComponent.CrossFade("Hit Back", 0.2f, PlayMode.StopAll);
	}
	
	////////////////////////////////	
	
	// When player boosts speed, this enemy will also be boosted
	void OnTouchedScreen(Notification note)
	{
		BoolNotification notification = note as BoolNotification;
		
		// The cast gives null for any other notification type, which would throw here.
		touchedScreen = notification.varBool;
	}
	
	////////////////////////////////
	
	// When player boosts speed, this enemy will also be boosted
	void OnSpeedUp(Notification note)
	{
		FloatNotification notification = note as FloatNotification;
		
		SpeedIncrement = notification.varFloat;
		
		// Each speed-up also raises the targets that the hit-back and recovery eases aim for, so
		// they keep pace with the faster game.
		backHitSpeed += SpeedIncrement;
		sideHitSpeed += SpeedIncrement;
		
		CanIncrementSpeed = true;
	}
	
	////////////////////////////////	
	
	// Toggle state if player is hit from the back
	void OnPlayerHitFromBack(Notification note)
	{
		// A hit during recovery or after death is ignored, so the slowdown cannot restart
		// mid-ease.
		if (!playerDestroyed && !returnToNormal)
		{
			playerHitBack = true;
		}
	}
	
	////////////////////////////////	
	
	// Destruction of player notification, toggle the fences
	void OnPlayerDestroyed(Notification note)
	{
		playerDestroyed = true;
	}
}
