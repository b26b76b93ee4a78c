/*
 * Runs a zombie that dies on touching the player. Each physics step probes for ground at
 * groundCheck, tilts the body toward trigger-ground slopes and feeds the animator, while the
 * public Move sets run speed, facing and jumps. Player contact sends the player a short slow, then
 * KillThis plays a hit sound, disables the colliders and throws the body with dieForce; the dead
 * flag then stops FixedUpdate and Move. SlowDown and ResetEffect share movementEffect, the
 * multiplier on move input.
 */
using UnityEngine;
using System.Collections;

public class PlatformerZombie2D : MonoBehaviour
{
	[SerializeField] private LayerMask whatIsGround;

	private Transform groundCheck;

	public bool grounded;

	private Animator anim;

	private bool facingRight = true;
	[SerializeField] private float maxSpeed = 10f;
	
	[SerializeField] private Vector2 jumpForce = new Vector2(400.0f,0);
	
	/// <summary>
	/// Time of the last jump; the ground probe pauses for 0.01 s after it so ground still under the
	/// feet does not undo the jump.
	/// </summary>
	private float previousJump;
	
	/// <summary>
	/// Remaining kick time; while it is above zero, SlowDown kills the obstacle instead of slowing,
	/// and ReduceKick counts it down.
	/// </summary>
	private float kickTemp;
	private float gravityScale;
	private float angleDifference;
	
	private float groundedRadius = 0.16f;
	public float slideTime = 0.6f;
	public float kickTime = 1f;
	public float kickTimeAir = 1f;
	
	/// <summary>
	/// Scales move input; a 0.1 slow makes it 0.1, and two overlapping ones multiply it to 0.01.
	/// </summary>
	private float movementEffect = 1;
	
	private ParticleSystem landParticle; 
	private ParticleSystem jumpParticle;
	private ParticleSystem jump2Particle;
	private ParticleSystem runParticle;
	private ParticleSystem jumpParticleParts;
	private ParticleSystem killParticle;
	private ParticleSystem kickParticleLong;
	private ParticleSystem slideParticle;
	private ParticleSystem jumpLongParticle;
	
	
	public ZombieFollow[] zombieCharacters;
	
	private bool dead = false;
	
	public Vector2 strikeForce = new Vector2(4000,0);
	public Vector2 dieForce = new Vector2(800,650);
	
	/// <summary>
	/// SlowEffects is a struct, so the player's SlowDown gets a copy carrying 0.1 s at 0.1
	/// strength.
	/// </summary>
	void OnCollisionEnter2D (  Collision2D other ){
		if(other.collider.tag=="Player"){
			SlowEffects sl;
			sl.slowDuration=0.1f;
			sl.slowDownStrength=0.1f;
			sl.obsticle = this.gameObject;
			other.gameObject.SendMessage("SlowDown", sl);
			KillThis();
		}
	}
	
	private bool playOnce = true;

	void OnTriggerEnter2D (  Collider2D other ){ 
		if(other.tag=="Player"){
			SlowEffects sl;
			sl.slowDuration=0.1f;
			sl.slowDownStrength=0.1f;
			sl.obsticle = this.gameObject;
			other.gameObject.SendMessage("SlowDown", sl);
			KillThis();
		}
		}
	
	/// <summary>
	/// Sound picks one of two hit clips at random, but after two plays of the same clip in a row
	/// the third switches to the other clip. playOnce keeps a zombie from sounding twice.
	/// </summary>
	void KillThis(){
		
			if(SoundManager.soundOn){
				if(playOnce){
				playOnce = false;
				// The int Range excludes 100, so values below 50 give an even split between the
				// two clips.
				int randomNumb = Random.Range(0,100);
				if(randomNumb<50){
					// lastZombieSound remembers the last clip and zombieSoundStreak the run length; both
					// are statics shared by all zombies.
					if(PlatformerCharacter2D.lastZombieSound==1){ 
						PlatformerCharacter2D.zombieSoundStreak+=1;
						PlatformerCharacter2D.lastZombieSound=1;
					}else{ 
						PlatformerCharacter2D.zombieSoundStreak=1; 
						PlatformerCharacter2D.lastZombieSound = 1;
					} 
					if(PlatformerCharacter2D.zombieSoundStreak<=2){
						GameObject.Find("playerHitZombieSound1").audio.pitch = Random.Range(0.9f,1.1f);
						GameObject.Find("playerHitZombieSound1").audio.Play();
						
					}else{
						PlatformerCharacter2D.lastZombieSound = 2;
						PlatformerCharacter2D.zombieSoundStreak = 1;
						GameObject.Find("playerHitZombieSound2").audio.pitch = Random.Range(0.9f,1.1f);
						GameObject.Find("playerHitZombieSound2").audio.Play();
						
					}
				}else{
					if(PlatformerCharacter2D.lastZombieSound==2){ 
						PlatformerCharacter2D.zombieSoundStreak+=1;
						PlatformerCharacter2D.lastZombieSound=2;
					}else{ 
						PlatformerCharacter2D.zombieSoundStreak=1; 
						PlatformerCharacter2D.lastZombieSound = 2;
					}
					if(PlatformerCharacter2D.zombieSoundStreak<=2){
						GameObject.Find("playerHitZombieSound2").audio.pitch = Random.Range(0.9f,1.1f);
						GameObject.Find("playerHitZombieSound2").audio.Play();
						
					}else{
						PlatformerCharacter2D.lastZombieSound = 1;
						PlatformerCharacter2D.zombieSoundStreak = 1;
						GameObject.Find("playerHitZombieSound1").audio.pitch = Random.Range(0.9f,1.1f);
						GameObject.Find("playerHitZombieSound1").audio.Play();
						
					}
				}
			}
			}

		
		dead = true;
			 
		// Turning off the box and circle colliders ends contact through them, and zeroing velocity
		// first lets dieForce alone set the death arc.
		rigidbody2D.velocity = Vector2.zero;
		gameObject.GetComponent<BoxCollider2D>().enabled = false;
		gameObject.GetComponent<CircleCollider2D>().enabled = false;
		anim.SetBool("Die",true);
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.AddForce(dieForce);
		
	}
	
	private void Awake()
	{
		Application.targetFrameRate = 60;
		landParticle = transform.Find("landParticle").particleSystem;
		jumpParticle = transform.Find("jumpParticle").particleSystem;
		runParticle = transform.Find("runParticle").particleSystem;
		
		groundCheck = transform.Find("GroundCheck");
        anim = GetComponent<Animator>();
		gravityScale=rigidbody2D.gravityScale;
	}
	
	void SlowDown(SlowEffects effects){
		if(kickTemp<=0){
			float delayTime =effects.slowDuration;
			// Multiplying lets overlapping slows stack: 1 becomes 0.1, then 0.01 if a second hit
			// lands before the first wears off.
			movementEffect*= effects.slowDownStrength;
			// Passes the strength; ResetEffect divides it back out.
			StartCoroutine(ResetEffect(effects.slowDownStrength, delayTime));
			anim.SetBool("Staggering",true);
			
			GameObject.Find("ZombieChasersControler").transform.SendMessage("ReleaseTheZombies");
			
		} else {
			effects.obsticle.SendMessage("KillThis");
		}
	}
	
	void FullHit(GameObject g){
		GameObject.Find("ZombieChasersControler").transform.SendMessage("PlayerMustDie");
	}
	
	public void KickEnd(){
		anim.SetBool("KickStart",false);
	}
	
	/// <summary>
	/// Undoes one slow after dur seconds; clamped to at most 1 because a kick's end may already have
	/// reset the value to 1.
	/// </summary>
	IEnumerator ResetEffect(float val, float dur)
	{
		yield return new WaitForSeconds(dur);
		
		movementEffect/=val;
		// For example, a value of 0.1 reset to 1 by a kick's end and then divided by 0.1 would
		// give 10; the clamp brings it back to 1.
		movementEffect=Mathf.Clamp01(movementEffect);
		
		anim.SetBool("Staggering",false);
		
	}
	
	
	private void FixedUpdate()
	{
		
		
		if(dead)
			return;
		
		
		
		if(previousJump+0.01f<Time.time){
			Collider2D groundCollider = Physics2D.OverlapCircle(groundCheck.position, groundedRadius, whatIsGround);
			grounded = groundCollider;
			if(groundCollider!=null){
				
				// Only trigger ground re-measures the slope; solid ground and air keep the
				// previous angle.
				if(groundCollider.isTrigger){
					RaycastHit2D hit;
					hit = Physics2D.Raycast(groundCheck.position, Vector3.down, 10, whatIsGround);
					if(hit.transform != null){

						// Tilt of the surface normal from vertical, negated for a z rotation: a
						// normal of (0.5, 0.866) gives -30 degrees.
						angleDifference = -(Mathf.Atan2(hit.normal.x,hit.normal.y) * Mathf.Rad2Deg);
						
						
					}
					
					
				}
				
			}
			
			// Each step closes 20 percent of the gap to the slope angle, so the turn eases in.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0,0,angleDifference)),0.2f);
			anim.SetBool("Ground", grounded);
			
			if(grounded){
				anim.SetTrigger("NotInJump");
				if(runParticle.isStopped)
				runParticle.Play();
			}
		}
		
		anim.SetFloat("vSpeed", rigidbody2D.velocity.y);

	}

	/// <summary>
	/// Holds the body level during a kick by zeroing vertical speed each frame while kickTemp runs
	/// down, fires KickReadyTrigger at zero, then restores gravity and full speed.
	/// </summary>
	IEnumerator ReduceKick(){

		while(kickTemp>0){
			anim.SetFloat("KickLength",kickTemp);
			yield return null;
			rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,0);
			kickTemp-=Time.deltaTime;
			if(kickTemp<=0){anim.SetTrigger("KickReadyTrigger");kickTemp=0;}
			
			anim.SetFloat("KickLength",kickTemp);

		}
		rigidbody2D.gravityScale = gravityScale;
		movementEffect=1f;
	}
	
	public void PlayLandParticle(){
		landParticle.Emit(1);
	}

	public void SendAnimationStartToZombie (string name){
		foreach(ZombieFollow zombie in zombieCharacters)
		{
			zombie.AnimationController(name);
		}
	}
	
	

	public void Move(float move, bool slide, bool jump, bool kick)
	{
		
		if(dead) return;
		
		
		move*=movementEffect;
		
			
			
			// Speed and facing change only on the ground and not while jumping, so in the air the
			// body keeps its velocity.
			if(grounded&&!jump){
					anim.SetFloat("Speed", Mathf.Abs(move));
					rigidbody2D.velocity = new Vector2(move  * maxSpeed, rigidbody2D.velocity.y);
					if(move > 0 && !facingRight)
						Flip();
					else if(move < 0 && facingRight)
						Flip();
						
				
				
					
				}
			
			
			
			if((grounded)&&jump){
				jumpParticle.Emit(1);
				runParticle.Stop();
				previousJump = Time.time;
				anim.SetBool("Ground", false);
				grounded=false;
				jumpParticle.Play();
			
				// Zeroing first makes every jump the same height; x is negated, so the default
				// (400, 0) pushes 400 toward negative x.
				rigidbody2D.velocity=Vector2.zero;
				rigidbody2D.AddForce(new Vector2(-jumpForce.x, jumpForce.y));
				
			
				
			}
			
	}
	
	private void Flip()
	{
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		// Mirroring the x scale flips the sprite and its children without rotating them.
		theScale.x *= -1;
		
		
		transform.localScale = theScale;
	}
}
