using UnityEngine;
using UnityEngine.Video;
public class Cutscene : MonoBehaviour
{
    // Start is called before the first frame update
    VideoPlayer plr;
    AudioSource src;

    void Start()
    {
        plr = gameObject.GetComponent<VideoPlayer>();
        src = gameObject.GetComponent<AudioSource>();

        // The audio source must be set before Prepare so track 0 plays through src.
        plr.SetTargetAudioSource(0, src);
        plr.EnableAudioTrack(0, true);
        plr.controlledAudioTrackCount = 1;
        src.volume = 1f;

        // Play right after Prepare starts playback once preparation finishes.
        plr.Prepare();
        plr.Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
