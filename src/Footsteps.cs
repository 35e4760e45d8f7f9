/*
 * Plays a footstep sound from this object's AudioSource while the CharacterController is on the
 * ground and moving faster than 2 units per second. The clip is picked from the tag of whatever
 * collider lies straight below, and volume and pitch are randomized on each step.
 */
using UnityEngine;

public class Footsteps : MonoBehaviour
{
    public AudioClip soundGrass;
    public AudioClip soundWater;
    CharacterController cc;

    // Use this for initialization
    void Start()
    {

        cc = GetComponent<CharacterController>();

    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit = new RaycastHit();
        // A new step starts only after the previous clip has finished, so the step rate follows
        // the clip length. The downward ray must hit a collider before any tag can be read.
        if (cc.isGrounded && cc.velocity.magnitude > 2f && !GetComponent<AudioSource>().isPlaying && Physics.Raycast(transform.position, Vector3.down, out hit))
        {
            // controllo in base al tag del collider

            string tag = hit.collider.gameObject.tag;
            // Any other tag keeps the clip that was last assigned.
            if (tag == "Water")
            { GetComponent<AudioSource>().clip = soundWater; }
            else if (tag == "Dirt")
            { GetComponent<AudioSource>().clip = soundGrass; }

            GetComponent<AudioSource>().volume = UnityEngine.Random.Range(0.8f, 1f);
            GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.8f, 1.1f);
            GetComponent<AudioSource>().Play();
        }
    }
}
