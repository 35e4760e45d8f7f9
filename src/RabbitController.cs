/*
 * Controls a rabbit that runs its waypoint route when the player or the nearest fox comes within
 * DistanzaCriticaRun, and otherwise walks between random waypoints. On each frame the player is
 * out of range, Update rescans for objects tagged Fox and keeps the closest one in Nearest. Walk
 * and Run share the waypoint choice and differ in speed and animation. SetDamage, called by a fox,
 * plays the blood sound and the death clip, sets Dead and retags the object; after that, Update
 * only holds the agent at speed zero.
 */
using UnityEngine;

public class RabbitController : MonoBehaviour {

    public Transform[] WayPoints;
    public int NextWP;
    public int DistanzaWP = 1;
    public int DistanzaCriticaRun = 10;
    public int VelocitaWalk = 10;
    public int VelocitaRun = 20;
    public int VelocitaGiro = 5;

    // Nomi delle Animazioni
    public string NomeAnimazioneWalk;
    public string NomeAnimazioneRun;
    public string NomeAnimazioneDeath;

    public AudioClip BloodSound;

    public GameObject[] ArrayVolpi;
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


            // The player is checked first; the fox distance is measured only when the player is
            // beyond DistanzaCriticaRun.
            if (d <= DistanzaCriticaRun)
            {
                Run();
            }

            else
            {
                ArrayVolpi = GameObject.FindGameObjectsWithTag("Fox");

                if (ArrayVolpi.Length > 0)
                {
                    float nd = Vector3.Distance(ArrayVolpi[0].transform.position, transform.position);
                    Nearest = ArrayVolpi[0];

                    foreach (GameObject Fox in ArrayVolpi)
                    {
                        float dd = Vector3.Distance(Fox.transform.position, transform.position);

                        // With <=, a later fox at an equal distance wins the tie; the first entry
                        // seeds the comparison.
                        if (dd <= nd)
                        {
                            Nearest = Fox;
                            nd = dd;
                        }
                    }


                    {
                        float vd = Vector3.Distance(Nearest.transform.position, transform.position);
                        // The same threshold serves for both the player and foxes: with the
                        // default 10, a fox 8 units away makes the rabbit run, while one 15 units
                        // away leaves it walking.
                        if (vd <= DistanzaCriticaRun)
                        {
                            Run();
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
            GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0;
        }
        
    }

    void Walk()
    {
        float d = Vector3.Distance(WayPoints[NextWP].position, transform.position);

        if (d >= DistanzaWP)
        {
            Quaternion FindNext = Quaternion.LookRotation(WayPoints[NextWP].position - transform.position , Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, FindNext, Time.deltaTime * VelocitaGiro);
            GetComponent<UnityEngine.AI.NavMeshAgent>().destination = WayPoints[NextWP].position;
            GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaWalk;


            GetComponent<Animation>().Play(NomeAnimazioneWalk, PlayMode.StopAll);
        }

        else
        { 
            int newWP = Random.Range(0, WayPoints.Length);
            // Redraws until the index changes; with one waypoint the length check ends the loop
            // and the same index is kept.
            while (newWP == NextWP && WayPoints.Length > 1)
            {
                newWP = Random.Range(0, WayPoints.Length);
            }

            NextWP = newWP;
        }
    }

    void Run()
    {
        float d = Vector3.Distance(WayPoints[NextWP].position, transform.position);

        if (d >= DistanzaWP)
        {
            Quaternion FindNext = Quaternion.LookRotation(WayPoints[NextWP].position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, FindNext, Time.deltaTime * VelocitaGiro);
            GetComponent<UnityEngine.AI.NavMeshAgent>().destination = WayPoints[NextWP].position;
            GetComponent<UnityEngine.AI.NavMeshAgent>().speed = VelocitaRun;
            // Play without a mode uses the default StopSameLayer, unlike the StopAll that Walk
            // uses.
            GetComponent<Animation>().Play(NomeAnimazioneRun);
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

    public void SetDamage()
    {
        GetComponent<AudioSource>().clip = BloodSound;
        GetComponent<AudioSource>().volume = 0.5f;
        GetComponent<AudioSource>().Play();

        // WrapMode.Once makes the death clip play a single time.
        GetComponent<Animation>()[NomeAnimazioneDeath].wrapMode = WrapMode.Once;
        GetComponent<Animation>().Play(NomeAnimazioneDeath, PlayMode.StopAll);
        Dead = true;
        // Foxes search for the Rabbit tag, so the Dead tag removes this rabbit from their targets
        // and keeps it from being damaged again.
        transform.tag = "Dead";
    }
}
