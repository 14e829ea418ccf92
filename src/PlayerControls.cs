using UnityEngine;
using System.Collections;

public class PlayerControls : MonoBehaviour 
{

    public Camera GameCamera;
    public Transform StartPosition;
    public Transform GamePlayPosition;
    public Transform HitSoundPrefab;
    public Transform DeathSoundPrefab;
    public int PlayerLife = 100;
    public float Speed = 1f;

    public float GallopAnimationNormalSpeed = 0.8f;
    public float GallopAnimationFastSpeed = 1.2f;
    public float HitAnimationSpeed = 3f;
    public float JumpAnimationSpeed = 1.25f;
    public float DeathAnimationSpeed = 2f;
    public float Oscillation = 0.02f;
    public int DamageAmountBack = 25;
    public int DamageAmountSide = 10;
    public string RunAnimName = "Run";
    public string HitFrontAnimName = "Hit Front";
    public GameObject ShadowTexture;
    
    public ParticleSystem EngineLeft;
    public ParticleSystem EngineRight;
    public AnimationCurve Curve;

    private const float INVULNERABLE_MAX_TIME = 6f;  
    private Vector3 PlayerOriginPos;
    private Vector3 hitPosition;
    private float totalSteps;
    private float step;
    private float halfScreenWidth;
    private float AnimationTimer ;
    private float invulnerableTimer;
    private float YPositionAdjustmentFactor;
    private bool isGrounded;
    private bool isJumpButtonPressed;
    private bool isHeightReached;
    private bool isAccelerating;
    private bool hasAccelerationChanged;
    private bool carDestroyed;
    private bool carOnIntro;
    private bool dead;
    private bool restartCar;
    private bool changeToSlowAnimation;
    private BoxCollider boxCollider;
    private Animation PlayerAnimationComponent;
    private IntNotification receiveHitMessage;
    private Vector3Notification receiveDamageParticle;

    // Initial AND important configuration...
	void Start () {
        hitPosition = Vector3.zero;
        totalSteps = 0;
        halfScreenWidth = Screen.width * 0.5f;                                                      // Mitad de la pantalla
        AnimationTimer = 0f;
        isGrounded = true;
        isJumpButtonPressed = false;
        isHeightReached = false;
        isAccelerating = false;
        hasAccelerationChanged = true;
        carDestroyed = false;
        carOnIntro = true;
        dead = false;
        changeToSlowAnimation = false;
        receiveDamageParticle = new Vector3Notification(NotificationType.OnPlayerReceiveDamage, hitPosition);
        receiveHitMessage = new IntNotification(NotificationType.OnPlayerHitFromBack, 0);

        // Get The component to use throughout the level...
        boxCollider = gameObject.GetComponent<BoxCollider>();
        PlayerAnimationComponent = gameObject.GetComponent<Animation>();
        // Do the initial setup of values for the player.
        PlayerAnimationComponent[RunAnimName].speed = GallopAnimationNormalSpeed;
        PlayerAnimationComponent[HitFrontAnimName].speed = HitAnimationSpeed;
        PlayerAnimationComponent["Death"].speed = DeathAnimationSpeed;

        // Notifications based on delegates.
        NotificationCenter.defaultCenter.addListener(OnTouchedScreenAccel, NotificationType.OnTouchedScreenAccel);
        NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
	}

    // This method pre-initializes the player, it will later on be reset, 
    // but is must be called at the start of the level.
    public void Init() {
        // Must run before the first Update. The intro lerps from StartPosition to this point.
        PlayerOriginPos = GamePlayPosition.position;
        YPositionAdjustmentFactor = 0f;
        transform.position = StartPosition.position;
        // The intro advances the curve input by step per second. For example, with a distance of 3
        // units, step is 0.5, so the input reaches 1 after 2 seconds. Init throws if the two
        // positions coincide, because the distance would be zero.
        step = 1.5f/Vector3.Distance(PlayerOriginPos,StartPosition.position);
    }

    void OnDestroy() {
        NotificationCenter.defaultCenter.removeListener(OnTouchedScreenAccel, NotificationType.OnTouchedScreenAccel);
        NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
    }

    // The main function that controls almost all the important events 
    // of the player. The game logic controller broadcast a message for 
    // this script to animate the intro.
    void Update () {
        if(!carDestroyed) {
            if(carOnIntro) {
                
                totalSteps+= step * Time.deltaTime;
                float x = Curve.Evaluate(totalSteps);
                transform.position = Vector3.Lerp(StartPosition.position,PlayerOriginPos,x);
                transform.rotation = new Quaternion(transform.rotation.x,transform.rotation.y,
                                                    Mathf.Sin(Time.time * 3f) * Oscillation,transform.rotation.w);
                // The intro ends only if Curve reaches 1 at some point, and then OnIntroDone is
                // posted once.
                if(x >= 1) {
                    NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnIntroDone));
                    carOnIntro = false;
                }
            } else {
                // En caso de que la velocidad del acelerómetro sea difente de cero, se debe hacer el 
                // movimiento del objeto, esto lo controla el acelerómetro del dispositivo.
                if(Input.acceleration.x > 0.004f || Input.acceleration.x < -0.004f) {
                    transform.position -= new Vector3((transform.position.x-halfScreenWidth*0.02f)*
                                                           Speed * Input.acceleration.x * Time.deltaTime,
                                                           YPositionAdjustmentFactor*Time.deltaTime*Speed,
                                                           0f);
                    // The tilt lean is applied only while |x| < 0.5, which keeps strong tilts from
                    // over-rotating. Writing raw Quaternion components does not renormalise them.
                    if(Input.acceleration.x < 0.5f && Input.acceleration.x > -0.5f) {
                        transform.rotation = new Quaternion(transform.rotation.x,Input.acceleration.x * halfScreenWidth * 0.001f + Mathf.Sin(Time.time * 3f) * Oscillation,transform.rotation.z,transform.rotation.w);
                    }
                } else {
                    // quitamos la fuerza del acelerometro y dejamos el salto de los caballitos
                    transform.position -= new Vector3(0f,
                                                      YPositionAdjustmentFactor*Time.deltaTime*Speed,
                                                      0f);
                }
                // Make sure the animation is running back to normal when not hitting.
                if(!isGrounded) {
                    if(!PlayerAnimationComponent.IsPlaying("Jump")) {
                        isGrounded = true;
                        ShadowTexture.renderer.enabled = true;
                        // During respawn invulnerability, landing must not re-enable the collider.
                        // The timer below does that.
                        if(!restartCar) {
                            boxCollider.enabled = true;
                        }
                        NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPlayerLands));
                    }
                }

                if(!PlayerAnimationComponent.IsPlaying(HitFrontAnimName)) {
                    if(!PlayerAnimationComponent.IsPlaying("Hit Right") && !PlayerAnimationComponent.IsPlaying("Hit Left")) {
                        // hasAccelerationChanged is never cleared here, so once set the run
                        // animation is re-crossfaded every frame that no hit animation plays.
                        if(hasAccelerationChanged) {
                            // Go back
                            PlayerAnimationComponent.CrossFade(RunAnimName,0.2f, PlayMode.StopAll);
                        }
                    }
                }
                // Handle exhaust fume engine, depending on the gallop speed.
                if(isAccelerating && isGrounded) {
                    if(!EngineLeft.enableEmission) {
                        EngineLeft.enableEmission = true;
                        EngineRight.enableEmission = true;
                    }
                } else {
                    EngineLeft.enableEmission = false;
                    EngineRight.enableEmission = false;
                }

                // We don't want the player going out the screen!!!
                var lowerLimit = -4f;
                var upperLimit = 4f;
                transform.position = new Vector3(Mathf.Clamp(transform.position.x,lowerLimit,upperLimit),
                                                 transform.position.y,
                                                 transform.position.z);
                if(restartCar) {
                    // Update the timer to restart the player without collisions.
                    invulnerableTimer += Time.deltaTime;
                    // After 6 seconds the collider is restored, which matches the length of Blink.
                    if(invulnerableTimer >= INVULNERABLE_MAX_TIME) {
                        invulnerableTimer = 0f;
                        boxCollider.enabled = true;
                        restartCar = false;
                    }
                }
                if(changeToSlowAnimation) {
                    AnimationTimer+=Time.deltaTime;
                    if(AnimationTimer > 2f) {
                        changeToSlowAnimation = false;
                        AnimationTimer = 0f;
                    }
                }
                
            }
        } else {
            transform.position -= new Vector3(0f,
                                              YPositionAdjustmentFactor*Time.deltaTime*Speed,
                                              0f);
        }
        
        // Used by the code when the player is animated on jumping...
        if(isJumpButtonPressed) {
            // Raises the player up to 0.7 above the origin height, because the position moves
            // against the factor. It then descends until the origin height is reached and the jump
            // state resets.
            if(!isHeightReached && transform.position.y < PlayerOriginPos.y + .7f) {
                YPositionAdjustmentFactor = -2.5f;
            } else {
                if(!isHeightReached) {
                    isHeightReached = true;
                }
                if(transform.position.y >= PlayerOriginPos.y) {
                    YPositionAdjustmentFactor = 2.5f;
                } else {
                    YPositionAdjustmentFactor = 0;
                    isHeightReached = false;
                    isJumpButtonPressed = false;
                }
            }
        } else {
            // When not jumping, the height is pinned to the origin every frame.
            transform.position = new Vector3(transform.position.x,
                                             PlayerOriginPos.y,
                                             transform.position.z);
        }

    }

    // Used to see if the user is accelerating or not.
    private void OnTouchedScreenAccel(Notification note) {
        BoolNotification Accelerating = note as BoolNotification;
        // Only a real change of state sets hasAccelerationChanged. The gallop speed is written on
        // every notification.
        if(Accelerating.varBool == true) {
            PlayerAnimationComponent[RunAnimName].speed = GallopAnimationFastSpeed;
            if(!isAccelerating) {
                isAccelerating = true;
                hasAccelerationChanged = true;
            }
        } else {
            PlayerAnimationComponent[RunAnimName].speed = GallopAnimationNormalSpeed;
            if(isAccelerating) {
                isAccelerating = false;
                hasAccelerationChanged = true;
            }
        }
        
    }


    void OnCollisionEnter (Collision collision){
        var tag = collision.gameObject.tag;
        // A hit after death has been flagged goes straight to the destruction sequence.
        // carDestroyed stops this from repeating.
        if((tag == "Enemy" || tag == "Fence") && dead && !carDestroyed) {
            Destroyed(collision.gameObject);
        } else  if((tag == "Enemy" || tag == "Fence") && !carDestroyed) {
            // Only the last contact point is kept for the particle, but the first contact's normal
            // decides the hit direction.
            foreach(ContactPoint contact in collision.contacts) {
                hitPosition = contact.point;
            }
            receiveDamageParticle.varVector3 = hitPosition;
            NotificationCenter.defaultCenter.postNotification(receiveDamageParticle);
            // To control the knockback animation on the animals
            Vector3 contactVector = collision.contacts[0].normal;
            if(tag == "Enemy") {
                // Knock him back, is a running behaviour
                EnemyBehaviour enemyBehaviour = collision.gameObject.GetComponent<EnemyBehaviour>();
                enemyBehaviour.PlayHitBackAnimation();
                enemyBehaviour.ForceSide();
            } 
            else if(tag == "Fence") {
                FenceBehaviour fenceBehaviour = collision.gameObject.GetComponent<FenceBehaviour>();
                fenceBehaviour.DisableBoxColliderComponents();
            }

            // A normal pointing backward counts as a front hit, which costs DamageAmountBack. Any
            // other hit counts as a side hit, and its animation is picked by the x sign of the
            // normal.
            if(Vector3.Dot(contactVector,Vector3.forward) < 0) {
                PlayerAnimationComponent.CrossFade(HitFrontAnimName,
                                                   0.2f, PlayMode.StopAll);
                changeToSlowAnimation = true;
                ReceiveDamage(DamageAmountBack,NotificationType.OnPlayerHitFromBack,collision.gameObject);
            } else {
                if(Vector3.Dot(contactVector,Vector3.left) < 0) {
                    PlayerAnimationComponent.CrossFade("Hit Right",
                                                       0.2f, PlayMode.StopAll);
                }else if(Vector3.Dot(contactVector,Vector3.right) < 0) {
                    PlayerAnimationComponent.CrossFade("Hit Left",
                                                       0.2f, PlayMode.StopAll);
                }
                ReceiveDamage(DamageAmountSide,NotificationType.OnPlayerHitFromSide,collision.gameObject);
            }    
        }
    }

    // Used to handle player damage and see if a player is destroyed.
    private void ReceiveDamage(int damage,NotificationType type,GameObject obstacle) {
        // Send message that we are hit.
        receiveHitMessage.varInt = damage;
        receiveHitMessage.type = type;
        NotificationCenter.defaultCenter.postNotification(receiveHitMessage);
        // The damage notification is posted before life is reduced. At 0 or below, the car is
        // destroyed once, because the carDestroyed check guards further collisions.
        PlayerLife -= damage;
        if(PlayerLife <= 0) {
            dead = true;
            Destroyed(obstacle);
        }
    }

    // Used when a enemy destroys or hits the player with lethal damage
    private void Destroyed(GameObject obstacle) {
        // Hides the shadow, plays the death animation, stops the exhaust, spawns the hit and death
        // sound objects, stops this object's own audio, and then tells listeners the player is
        // destroyed.
        ShadowTexture.SetActive(false);
        carDestroyed = true;
        PlayerAnimationComponent.CrossFade("Death",
                                           0.2f, PlayMode.StopAll);
        EngineLeft.enableEmission = false;
        EngineRight.enableEmission = false;

        if(obstacle.tag == "Enemy") {
            EnemyBehaviour enemyBehaviour = obstacle.GetComponent<EnemyBehaviour>();
            enemyBehaviour.Destroyed();
        }
        // Instantiate audio hit as a prefab :)
        Instantiate(HitSoundPrefab, transform.position, transform.rotation);
        Instantiate(DeathSoundPrefab, transform.position, transform.rotation);
        // Cortamos la música de fondo del juego.
        audio.Stop();
        Notification destroyedNotification = new Notification(NotificationType.OnPlayerDestroyed);
        NotificationCenter.defaultCenter.postNotification(destroyedNotification);
    }


    // Once the user selects "Play Again", this code must reset values
    // for the player.
    private void OnPressedPlayAgain(Notification note) {
        carDestroyed = false;
        dead = false;
        // The collider stays off until the invulnerability timer in Update ends, and life returns
        // to 100 instead of the inspector value.
        boxCollider.enabled = false;
        restartCar = true;
        PlayerLife = 100;
        transform.rotation = Quaternion.identity;
        transform.position = PlayerOriginPos;  

        ShadowTexture.SetActive(true);
        audio.Play();
        // Blink temporarily as long as the player is invulnerable...
        StartCoroutine("Blink", INVULNERABLE_MAX_TIME);
    }

    // Used for when the player returns or is placed in the level, while INVULNERABLE_MAX_TIME is
    // on, make the player blink until the moment the player is again active.
    private IEnumerator Blink(float duration) {
        float endTime = Time.time + duration;
        while(Time.time < endTime) {
            // Renderers are fetched every cycle, so children added mid-blink are included. A cycle
            // of 0.4 s can end up to 0.4 s after endTime, with everything visible.
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            for(int i=0;i<renderers.Length;i++) {
                renderers[i].enabled = false;
            }
            yield return new WaitForSeconds(0.2f);
            for(int i=0;i<renderers.Length;i++) {
                renderers[i].enabled = true;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}
