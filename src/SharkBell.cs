/*
 * Rings a bell animation and sound while the shark is attacking a block within 10 units. Once the
 * attack ends, it resets the bell to its first frame and silences it.
 */
using UnityEngine;

public class SharkBell : MonoBehaviour {

    private SharkAI sharkController;
    private AudioSource audioShark;
    private Animation animation;

    void Awake()
    {
        sharkController = GameObject.FindGameObjectWithTag("Shark").GetComponent<SharkAI>();
        animation = GetComponent<Animation>();
        audioShark = GetComponent<AudioSource>();
    }

    void Update () {
        // The lookup runs again whenever the reference is missing, because a dead shark is
        // destroyed and replaced.
        if (sharkController == null) sharkController = GameObject.FindGameObjectWithTag("Shark").GetComponent<SharkAI>();
        if (sharkController.isAttack)
        {
            if (Vector3.Distance(sharkController.gameObject.transform.position, transform.position) < 10f && !animation.IsPlaying("Bell"))
            {
                animation[animation.clip.name].speed = 0.5f;
                animation.Play("Bell");
                audioShark.Play();
            }
        }
        else
        {
            if(animation.IsPlaying("Bell"))
            {
                // Rewind, Play, Sample and Stop together pose the bell at the start of its clip
                // instead of leaving it mid-swing.
                animation.Rewind();
                animation.Play();
                animation.Sample();
                animation.Stop();
                audioShark.Stop();
            }
        }
	}
}
