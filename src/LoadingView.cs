using UnityEngine;
using DG.Tweening;

public class LoadingView : MonoBehaviour
{
    public Tween loadImgTween;
    public GameObject loadImg;
    // Start is called before the first frame update
    void Start()
    {
        // Spins -360 degrees relative to the current angle each second, looping forever (-1), so
        // the spinner keeps turning clockwise.
        loadImgTween = DOTween.Sequence().Append(loadImg.transform.DORotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetRelative()).SetLoops(-1);
    }
    /// <summary>
    /// Needs the tween built in Start, so call only after Start has run.
    /// </summary>
    public void SetShow()
    {
            this.gameObject.SetActive(true);
            loadImgTween.Play();
    }
    public void SetHide()
    {
            this.gameObject.SetActive(false);
            loadImgTween.Pause();
        }
    // Update is called once per frame
    void Update()
    {

    }
}
