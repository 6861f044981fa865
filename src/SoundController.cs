using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    public AudioSource audioSource;
    /// <summary>
    /// 0 shot, 1 reward, 11 spin prize, 14 spin tick.
    /// </summary>
    public AudioClip[] listSound;

    private void Awake()
    {
        instance = this;
    }

    public void turnOnMusic(int i)
    {
        audioSource.PlayOneShot(listSound[i]);
    }
}
