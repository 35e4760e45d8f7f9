/*
 * Drives a patrolling enemy that picks one of three behaviours by its distance to a target:
 * wandering between random waypoints, chasing, or attacking. Each frame, Update measures the
 * distance and calls Walk, Run or Attack, and all three steer through the NavMeshAgent and play an
 * Animation clip. CollisionFlag is the state they share: SetDamage raises it so that a hit enemy
 * chases from any range, and reaching attack range clears it. SetDamage also subtracts health and
 * replaces the object with a ragdoll once health reaches zero.
 */
using UnityEngine;

public class EnemyAnimal : MonoBehaviour {


	// Usato per accedere ai WP
	public Transform[] WayPoints;
	public int NextWP;
	
	// Cicle da ripetere in loop
	public bool Loop;
	
	// Settare il giro
	public int DistanzaWP = 1;
	
	// Velocita Walk
	public int VelocitaWalk = 10;
	
	// Velocita Run
	public int VelocitaRun = 20;
	
	// Velocita Giro
	public int VelocitaGiro = 5;
	
	// Distanza critica tra Nemico e Obiettivo
	public int DistanzaCriticaRun = 10;
	
	// Distanza per innenescare l'animazione di attacco
	public int DistanzaAttacco = 2;
	
	// Danno
	public int Damage = 1;
	
	public int Rango = 5;
	public int Health = 5;
	
	public bool CollisionFlag;
	
	// Target da seguire
	public Transform Obiettivo;

	// Nomi delle Animazioni
	public string NomeAnimazioneIdle;
	public string NomeAnimazioneWalk;
	public string NomeAnimazioneRun;
	public string NomeAnimazioneAttacco;

	public AudioClip[] AttackSound;
	public AudioClip DeadSound;
	public AudioClip BloodSound;

	public Transform RayPoint;
	public Transform RagdollPoint;
	public GameObject Ragdoll;

	public bool Dead;

	public GameObject GameManager;

	void Start () {
	
		// Random.Range with ints excludes the upper bound, so the index is always a valid slot;
		// WayPoints must hold at least one entry for Walk to index it.
		NextWP = Random.Range(0, WayPoints.Length);
	}
	

	void Update(){

		float d = Vector3.Distance (Obiettivo.position, transform.position);
		Quaternion FindObiettivo = Quaternion.LookRotation (Obiettivo.position - transform.position, Vector3.up);
		
		// With the defaults 10 and 2, a distance of 15 walks unless the enemy was hit, a distance
		// of 5 runs and a distance of 1.5 attacks.
		if (d >= DistanzaCriticaRun) {
			if(!CollisionFlag){Walk ();}
			else if(CollisionFlag){Run(FindObiettivo);}
			
		} else if (d < DistanzaCriticaRun && d > DistanzaAttacco) {
			Run (FindObiettivo);
			
		} else if (d <= DistanzaAttacco) {
			// Clearing the flag here means that once the enemy has reached the target, a target
			// that gets back beyond the run distance is patrolled past instead of chased.
			CollisionFlag = false;
			Attack (FindObiettivo);
		}
	}

	void Walk(){
		float d = Vector3.Distance (WayPoints [NextWP].position, transform.position);

		// A waypoint counts as reached within DistanzaWP, and on that frame no movement is issued;
		// only a new index is drawn.
		if (d >= DistanzaWP) {
			Quaternion FindNext = Quaternion.LookRotation (WayPoints [NextWP].position - transform.position, Vector3.up);

			// The Slerp factor is a fraction of the remaining angle per frame, for example about
			// 0.08 at 60 fps with VelocitaGiro 5, so the turn eases out.
			transform.rotation = Quaternion.Slerp (transform.rotation, FindNext, Time.deltaTime * VelocitaGiro);
			GetComponent<UnityEngine.AI.NavMeshAgent>().destination = WayPoints [NextWP].position;
			GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaWalk;
			GetComponent<Animation> ().Play (NomeAnimazioneWalk, PlayMode.StopAll);
			
		} else {
			int newWP = Random.Range(0, WayPoints.Length);
			// Redraws until the index differs from the current one; the length check keeps a
			// single-waypoint array from looping forever.
			while(newWP == NextWP && WayPoints.Length > 1){newWP = Random.Range(0, WayPoints.Length);}
			NextWP = newWP;
		}
	}
	
	void Run(Quaternion FindObiettivo){
			transform.rotation = Quaternion.Slerp (transform.rotation, FindObiettivo, Time.deltaTime * VelocitaGiro);
			GetComponent<UnityEngine.AI.NavMeshAgent>().destination = Obiettivo.position;
			GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaRun;
			GetComponent<Animation> ().Play (NomeAnimazioneRun, PlayMode.StopAll);
		
	}

	void Attack(Quaternion FindObiettivo){
		transform.rotation = Quaternion.Slerp (transform.rotation, FindObiettivo, Time.deltaTime * VelocitaGiro);
		// Speed zero holds the agent in place while the enemy still turns to face the target.
		GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0;
		
		// The animation, the ray and the sound start only when no attack clip is playing, so a hit
		// lands once per animation cycle instead of every frame.
		if(!GetComponent<Animation>().IsPlaying(NomeAnimazioneAttacco))
		{
			GetComponent<Animation> ().Play (NomeAnimazioneAttacco, PlayMode.StopAll);
			
			RaycastHit hit;
			
			Vector3 rayOrigin = RayPoint.position;
			Vector3 rayDirection = transform.TransformDirection(Vector3.forward);
			
			// The ray starts at RayPoint, points along the enemy's forward axis and reaches Rango
			// units; only a collider tagged FPS counts as a hit.
			if (Physics.Raycast(rayOrigin,rayDirection, out hit, Rango))
			{
				if (hit.collider.tag == "FPS") {
					
					GameManager.GetComponent<GameManager>().SetDamageFPS();
					
				}
			}
			
		// A sound that is already playing is not cut off; otherwise a random attack clip plays
		// with a volume of 0.8 to 1 and a pitch of 0.8 to 1.1 for variety.
		if(!GetComponent<AudioSource>().isPlaying){
				int rsound = Random.Range(0, AttackSound.Length);
				GetComponent<AudioSource>().clip = AttackSound[rsound];
				GetComponent<AudioSource>().volume = Random.Range(0.8f,1f);
				GetComponent<AudioSource>().pitch = Random.Range(0.8f,1.1f);
				GetComponent<AudioSource>().Play();
			}
		}
			
	}

	public void SetDamage()
	{
		CollisionFlag = true;
		// Damage is this enemy's own field, so with the defaults 5 and 1 the enemy dies on the
		// fifth hit.
		Health = Health - Damage;

		GetComponent<AudioSource>().clip = BloodSound;
		GetComponent<AudioSource>().volume = 0.5f;
		GetComponent<AudioSource>().Play();

		if (Health <= 0) {
			Instantiate (Ragdoll, RagdollPoint.position, RagdollPoint.rotation);
			// The animal's AudioSource goes with it at the end of the frame, so the death sound
			// plays at its place from an object of its own.
			Destroy(gameObject);

			AudioSource.PlayClipAtPoint(DeadSound, transform.position, 1f);
		}
	}
	
}
