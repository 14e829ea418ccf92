using UnityEngine;

/// <summary>
/// Moves fences along -z with the same speed states as EnemyBehaviour, and turns its box colliders
/// off and back on for reuse.
/// </summary>
public class FenceBehaviour : MonoBehaviour 
{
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

	// Events for entities
	private Transform transformComponent;
	private Rigidbody FenceRigidbodyComponent;
	public BoxCollider[] boxColliderComponents;	
	
	// When player hurt, boost the enemy up
	public float SpeedIncrement = 5.0f;
	
	// Specific limit settings for the character speed
	public float MaxSpeedLimiter = 25.0f;

	// Speed for enemy to set back once player lost a health
	private float backHitSpeed = 5.0f;
	
	// Speed for enemy to set back once player repositioned to center from side hit
	private float sideHitSpeed = 10.0f;


	//////////////////////////////////

	// Use this for initialization
	void Start () 
	{
		MaxSpeed = MaxSpeedLimiter;
		timeForSpeed = 0.0f;
		timeForMaxSpeed = 0.0f;
		
		enemyDir = new Vector3(0.0f, 0.0f, -FinalSpeed);

        CanIncrementSpeed = false;

		transformComponent = this.transform;
		
		lastEnemyPos = transformComponent.position;
		FenceRigidbodyComponent = gameObject.GetComponent<Rigidbody>();
		// Fills the public array from this object's own colliders, replacing anything set in the
		// inspector.
		boxColliderComponents = gameObject.GetComponents<BoxCollider>();
	}
	
	////////////////////////////////	
	
	public const float SMOOTH_STOP = 0.02f;
	public const float TIME_THRESHOLD = 1.0f;
	public const float TIME_TO_STOP = 0.5f;
	
	////////////////////////////////
	
	void OnEnable()
	{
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
			if (Physics.Raycast(top, direction, out hit, distance))
			{
				if (hit.transform.tag == "Player")
				{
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
			// Force uses last step's enemyDir; enemyDir.z is only refreshed at the end of this
			// method.
			FenceRigidbodyComponent.AddForce(enemyDir, ForceMode.Acceleration);
			
			if (!playerHitBack && !returnToNormal)
			{
				// When player touches screen, speed towards the max speed
				if (touchedScreen)
				{
					// When Speed reaches the cap, the cap becomes Speed plus one increment, so
					// touch boosting always has room above the base speed.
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
					timeForMaxSpeed = 0.0f;
					EditableTouchSpeed = 0.0f;
				}
				
				
				// Increment the enemies speed when a speed up is received
				if (CanIncrementSpeed)
				{
					
					if (!touchedScreen)
					{
						timeForSpeed += Time.deltaTime;	
						
						// Without a touch the increment is eased in over one second before Speed
						// takes it.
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
				// A fixed 0.02 per step makes the hit-back slowdown last 50 physics steps.
				timeForStop += SMOOTH_STOP;
				
				// Smoothely move the player back to original position through lerping
				if (timeForStop < TIME_THRESHOLD)
				{
					FinalSpeed = Mathf.Lerp(FinalSpeed, backHitSpeed, timeForStop); 
					// Keeps velocity equal to the driving vector so the hit does not push the
					// fence off its lane.
					FenceRigidbodyComponent.velocity = enemyDir; // stops the fences from going right when the player hits them from back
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
				// After hit-back, FinalSpeed eases towards sideHitSpeed for 50 steps before normal
				// chase resumes.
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
			FenceRigidbodyComponent.velocity = enemyDir;

            // Grows by deltaTime * 0.02 per step, so the ease to zero stops after about 25
            // seconds.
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
	
	private bool BoxColliderComponentsAreEnabled()
	{
		// An empty array counts as enabled.
		for (int i = 0; i < boxColliderComponents.Length; i++)
		{
			if (!boxColliderComponents[i].enabled)
				return false;
		}
		
		return true;
	}
	
	////////////////////////////////
	
	public void DisableBoxColliderComponents()
	{
		for (int i = 0; i < boxColliderComponents.Length; i++)
		{
			boxColliderComponents[i].enabled = false;
		}
	}
	
	////////////////////////////////
	
	private void EnableBoxColliderComponents()
	{
		for (int i = 0; i < boxColliderComponents.Length; i++)
		{
			boxColliderComponents[i].enabled = true;
		}
	}
	
	////////////////////////////////
	
	void OnBecameInvisible()
	{
		FenceRigidbodyComponent.velocity = Vector3.zero;
		FenceRigidbodyComponent.angularVelocity = Vector3.zero;
		
		// Colliders turned off by DisableBoxColliderComponents are turned back on before the fence
		// is deactivated, so a reused fence can collide again.
		if (!BoxColliderComponentsAreEnabled())
			EnableBoxColliderComponents();
			
		gameObject.SetActive(false);
	}
	
	////////////////////////////////	
	
	// When player boosts speed, this enemy will also be boosted
	void OnTouchedScreen(Notification note)
	{
		BoolNotification notification = note as BoolNotification;
		
		touchedScreen = notification.varBool;
	}
	
	////////////////////////////////
	
	// When player boosts speed, this enemy will also be boosted
	void OnSpeedUp(Notification note)
	{
		FloatNotification notification = note as FloatNotification;
		
		SpeedIncrement = notification.varFloat;
		
		backHitSpeed += SpeedIncrement;
		sideHitSpeed += SpeedIncrement;
		
		CanIncrementSpeed = true;
	}
	
	////////////////////////////////	
	
	// Toggle state if player is hit from the back
	void OnPlayerHitFromBack(Notification note)
	{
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
