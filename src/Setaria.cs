/*
 * Shakes the referenced object's rotation one shake at a time, first playing the attached sound
 * and vibrating the device if GameInfo enables each. The isRuning flag blocks new shakes until the
 * tween's completion callback clears it.
 */
using UnityEngine;
using DG.Tweening;
public class Setaria : MonoBehaviour
{
    private Quaternion baseRotation;
    public Vector3 strength;
    public GameObject setaria;
    public float duration = 0.75f;
public int vibrato = 30;
 public float Randomness = 30f;
public bool fadeOut = true;
    /// <summary>
    /// Set when a shake begins and cleared only in the tween's OnComplete, so calls made while a
    /// shake runs are ignored.
    /// </summary>
    private bool isRuning;
    public void playAudio()
    {
        this.gameObject.GetComponent<AudioSource>().Play();
    }
    
    public void Rotations()
    {
        if (!isRuning)
        {
            isRuning = true;
                if (GameInfo.instance.GetIsAudio())
                {
                    playAudio();
                }

                if (GameInfo.instance.GetIsShock())
                {
                    Handheld.Vibrate();
                }
                setaria.GetComponent<Transform>().DOShakeRotation(duration, strength, vibrato, Randomness, fadeOut).OnComplete(delegate ()
                {
                    isRuning = false;
                });
            }
    }
    // Start is called before the first frame update
    void Start()
    {
        strength = new Vector3(0, 0, 90);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
