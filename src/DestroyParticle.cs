using UnityEngine;
using DG.Tweening;

/// <summary>
/// The pop effect: plays where a creature was removed, then calls back once it is over, half a second on.
/// </summary>
public class DestroyParticle : MonoBehaviour
{
    [SerializeField] ParticleSystem particle;

    public void PlayAnimation(Vector3 position, GameObject element, TweenCallback callback)
    {
        transform.position = position;
        particle.Play();
        DOTween.Sequence().SetDelay(0.5f).OnComplete(callback);
    }
}
