/*
 * Drives one brick of a timed build animation from a shared global time. Before startTime the
 * brick is hidden. Between startTime and EndTime it is eased from startPosition to endPosition.
 * After EndTime it is snapped to endPosition, with a click sound. endPosition is taken from the
 * brick's placed position in Awake, so startPosition has to be set from outside. SetTime returns
 * true only while the brick is in flight.
 */
using UnityEngine;

public class AnimBrick : MonoBehaviour
{

    public float startTime;
    public float duration;

    public Vector3 startPosition;
    public Vector3 endPosition;

    public AudioSource clickSound;

    void Awake()
    {
        endPosition = transform.position;
    }

    public float EndTime
    {
        get
        {
            return startTime + duration;
        }
    }

    public bool SetTime(float globalTime)
    {
        if (globalTime < startTime)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
            // A brick already at endPosition stays there when time moves back before its start;
            // only a brick part-way through is reset to startPosition.
            if (transform.position != endPosition)
            {
                transform.position = startPosition;
            }
        }
        else if(globalTime >= startTime && globalTime <= EndTime)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            // For example, with startTime 2, duration 4 and globalTime 3, t is 0.25, which eases
            // to about 0.146 of the way along.
            var t = Mathf.Clamp01((globalTime - startTime) / duration);
            transform.position = Vector3.Lerp(startPosition, endPosition, EaseInOutSine(0f, 1f, t, 1f));
            return true;
        }
        else if(globalTime > EndTime)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            // The position check makes the click play only on the call that snaps the brick home.
            // Later calls find it already at endPosition; once the sound is removed, a later snap
            // is silent.
            if (transform.position != endPosition)
            {
                transform.position = endPosition;
                if (clickSound != null)
                {
                    clickSound.Play();
                    // The sound object is destroyed after 1 s, leaving the clip time to play.
                    Invoke("RemoveSound", 1f);
                }
            }
        }
        return false;
    }

    private static float EaseInOutSine(float start, float distance, float elapsedTime, float duration)
    {
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }
        // Returns start at zero elapsed time, start plus half the distance at the midpoint, and
        // start plus the full distance at the end.
        return -distance / 2 * (Mathf.Cos(Mathf.PI * elapsedTime / duration) - 1) + start;
    }

    private void RemoveSound()
    {
        Destroy(clickSound.gameObject);
    }

}
