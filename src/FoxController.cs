/*
 * Controls a fox that flees from the player, hunts the nearest rabbit or patrols random waypoints,
 * choosing among them each frame in Update while Dead is false. Near the player it runs along its
 * waypoint route. Otherwise it scans for objects tagged Rabbit, chases the closest one within
 * DistanzaCriticaAttacco, and calls that rabbit's SetDamage once it is closer than DistanzaKill.
 * Walk and Run share the same waypoint logic and differ only in speed and animation. After
 * SetDamage marks the fox dead, Update only holds the NavMeshAgent at speed zero.
 */
using UnityEngine;

public class FoxController : MonoBehaviour {

    public Transform[] WayPoints;
    public int NextWP;
    public int DistanzaWP = 1;
    public int DistanzaCriticaRun = 10;
    public int DistanzaCriticaAttacco = 10;
    public double DistanzaKill = 3.5;
    public double DistMin;
    public int VelocitaWalk = 10;
    public int VelocitaRun = 20;
    public int VelocitaGiro = 5;

    public int Rango = 5;

    // Nomi delle Animazioni
    public string NomeAnimazioneWalk;
    public string NomeAnimazioneRun;
    public string NomeAnimazioneDeath;
    public string NomeAnimazioneAttack;

    public AudioClip BloodSound;

    public Transform RayPoint;
    public GameObject[] ArrayConigli;
    public GameObject Nearest;
    public Transform Player;

    public bool Dead;

    void Start()
    {

        NextWP = Random.Range(0, WayPoints.Length);
    }

    void Update()
    {
        if (Dead == false)
        {
            float d = Vector3.Distance(Player.position, transform.position);


            // Player proximity takes priority over hunting: within DistanzaCriticaRun the fox runs
            // its patrol route and ignores rabbits.
            if (d <= DistanzaCriticaRun)
            {
                Run();
            }

            else
            {
                // The search runs on every frame the player is far away; a rabbit retagged Dead by
                // its own SetDamage drops out of this list, so a killed rabbit is not hit again.
                ArrayConigli = GameObject.FindGameObjectsWithTag("Rabbit");

                if (ArrayConigli.Length > 0)
                {
                    float nd = Vector3.Distance(ArrayConigli[0].transform.position, transform.position);
                    Nearest = ArrayConigli[0];

                    foreach (GameObject Rabbit in ArrayConigli)
                    {
                        float dd = Vector3.Distance(Rabbit.transform.position, transform.position);

                        // Using <= lets a later rabbit at an equal distance replace an earlier
                        // one; the first element seeds nd, so comparing it against itself does no
                        // harm.
                        if (dd <= nd)
                        {
                            Nearest = Rabbit;
                            nd = dd;
                        }
                    }


                    {
                        float vd = Vector3.Distance(Nearest.transform.position, transform.position);
                        if (vd <= DistanzaCriticaAttacco)
                        {
                            // With the defaults 10 and 3.5, a rabbit 6 units away is chased, one 2
                            // units away is killed, and one 12 units away leaves the fox
                            // patrolling.
                            if (vd >= DistanzaKill)
                            {
                                Attack(Nearest);

                            }
                            else
                            {
                                Nearest.GetComponent<RabbitController>().SetDamage();
                            }

                        }

                        else
                        {
                            Walk();
                        }
                    }
                }
                else
                {
                    Walk();
                }
            }
        } else {
            // A dead fox keeps its agent at speed zero on every frame, so any remaining
            // destination is not followed.
            GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0;
        }
        
    }

    void Walk()
    {
        float d = Vector3.Distance(WayPoints[NextWP].position, transform.position);

        if (d >= DistanzaWP)
        {
            Quaternion FindNext = Quaternion.LookRotation(WayPoints[NextWP].position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, FindNext, Time.deltaTime * VelocitaGiro);
            GetComponent<UnityEngine.AI.NavMeshAgent>().destination = WayPoints[NextWP].position;
            GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaWalk;


            GetComponent<Animation>().Play(NomeAnimazioneWalk, PlayMode.StopAll);
        }

        else
        {
            int newWP = Random.Range(0, WayPoints.Length);
            while (newWP == NextWP && WayPoints.Length > 1)
            {
                newWP = Random.Range(0, WayPoints.Length);
            }

            NextWP = newWP;
        }
    }

    void Run()
    {
        // Run does not steer away from the player; it follows the same random waypoints as Walk,
        // only at VelocitaRun and with the run animation.
        float d = Vector3.Distance(WayPoints[NextWP].position, transform.position);

        if (d >= DistanzaWP)
        {
            Quaternion FindNext = Quaternion.LookRotation(WayPoints[NextWP].position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, FindNext, Time.deltaTime * VelocitaGiro);
            GetComponent<UnityEngine.AI.NavMeshAgent>().destination = WayPoints[NextWP].position;
            GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaRun;
            GetComponent<Animation>().Play(NomeAnimazioneRun, PlayMode.StopAll);
        }

        else
        {
            // With a single waypoint the length check fails, so the redraw loop ends at once and
            // the same index is kept.
            int newWP = Random.Range(0, WayPoints.Length);
            while (newWP == NextWP && WayPoints.Length > 1)
            {
                newWP = Random.Range(0, WayPoints.Length);
            }

            NextWP = newWP;
        }
    }

    void Attack(GameObject target)
    {
        Quaternion FindTarget = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, FindTarget, Time.deltaTime * VelocitaGiro);
        // The agent keeps running toward the rabbit's current position while the fox turns to face
        // it.
        GetComponent<UnityEngine.AI.NavMeshAgent>().destination = target.transform.position;
        GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaRun;

        // Restarting the clip only after it has ended lets the attack animation play through
        // instead of resetting on every frame.
        if (!GetComponent<Animation>().IsPlaying(NomeAnimazioneAttack))
        {
            GetComponent<Animation>().Play(NomeAnimazioneAttack, PlayMode.StopAll);
        }
    }

    /// <summary>
    /// Private: reached by SendMessage("SetDamage") from the player's weapon. It also needs a
    /// MinimapObject on the same GameObject.
    /// </summary>
    void SetDamage()
    {
        GetComponent<AudioSource>().clip = BloodSound;
        GetComponent<AudioSource>().volume = 0.5f;
        GetComponent<AudioSource>().Play();

        // WrapMode.Once plays the death clip a single time; together with Dead, this leaves the
        // fox still.
        GetComponent<Animation>()[NomeAnimazioneDeath].wrapMode = WrapMode.Once;
        GetComponent<Animation>().Play(NomeAnimazioneDeath, PlayMode.StopAll);
        Dead = true;
        // Rabbits search for the Fox tag, so the Dead tag takes this fox out of their searches.
        transform.tag = "Dead";
        GetComponent<evlero.Minimap.MinimapObject>().Dead = true;
    }
}
