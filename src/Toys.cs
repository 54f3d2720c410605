/*
 * Moves a UI element toward random points inside a fixed local rectangle, turning it to face its
 * path and tying animation speed to movement speed. The first hit plays a sound and later gives a
 * temporary random speed boost. A later hit while running plays another sound, then removes the
 * element with particles and a shrink tween and unregisters it from GameManager. Leaving the
 * rectangle sends the element back toward the centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class Toys : MonoBehaviour
{
    /// <summary>
    /// Local-space bounds for random targets; moving outside them retargets the element to the
    /// origin.
    /// </summary>
    private float maxPos_y = 590;
    private float minPos_y = -590;
    private float maxPos_x = 1010;
    private float minPos_x = -1010;
    [SerializeField] protected SkeletonGraphic skeletonGraphic;
    [SerializeField] protected GameObject layout;
    [Range(1, 10)]
    public float speed = 1f;
    private Vector3 curPoint;
    private bool isRunning;

    int touchCount;
    /// <summary>
    /// Accumulates speed times elapsed time since the last new target; GetRandomPoint resets it,
    /// and random thresholds compared against it trigger new targets.
    /// </summary>
    private float curRunTime;
    public ParticleSystem particleSystems;

    private Vector3 GetRandomPoint(bool isZero = false)
    {
        curRunTime = 0;
        if (isZero)
        {
            return new Vector3(0, 0, 0);
        }
        else {
            return new Vector3(Random.Range(minPos_x, maxPos_x), Random.Range(minPos_y, maxPos_y), 0);
        }
    }
    void Awake()
    {
        isRunning = true;
        curPoint = GetRandomPoint();
        // The start position and the first target are drawn separately, so the element usually
        // starts by crossing the area.
        transform.localPosition = GetRandomPoint();
    }
    // Start is called before the first frame update
    void Start()
    {
        //这个 元力贴片是随机的
        if (GameInfo.instance.playType == PlayType.YUMAO)
        {
            var skeletonAnimationName = "yumao" + Random.Range(1, 4).ToString();
            skeletonGraphic.AnimationState.SetAnimation(0, skeletonAnimationName, true);
        }
        speed = GameInfo.instance.GetElementSpeed();


    }

    IEnumerator WaitForHit(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // The boost picks a float between the current speed and 8, and after a wait of 1 or 2
        // whole seconds the stored setting is restored.
        speed = Random.Range(speed, 8);
        isRunning = true;
        yield return new WaitForSeconds(Random.Range(1, 3));
        speed = GameInfo.instance.GetElementSpeed();
        isRunning = true;
    }

    private void DestroyElement()
    {
        isRunning = false;
        particleSystems.Play();
        // JIGUANG shrinks the whole layout, while other play types shrink only the skeleton
        // graphic; either way removal comes after a 0.5 s delay plus a 0.5 s scale.
        if (GameInfo.instance.playType != PlayType.JIGUANG)
        {
            DOTween.Sequence().SetDelay(0.5f).Append(skeletonGraphic.gameObject.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack)).OnComplete(delegate ()
            {
                GameManager.instance.removeElement(this.gameObject);
                Destroy(this.gameObject);

            });
        } else {
            DOTween.Sequence().SetDelay(0.5f).Append(layout.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack)).OnComplete(delegate ()
            {
                GameManager.instance.removeElement(this.gameObject);
                Destroy(this.gameObject);
            });
        }
    }

    public void HitElement()
    {
         if (GameManager.instance.visible)
        {
            GameManager.instance.OnLockClicked();
        }
        if (GameInfo.instance.GetIsShock())
        {
            Handheld.Vibrate();
        }
        // The lock click and the vibration happen on every hit, even while the element is stopped
        // or already being removed.
        if (!isRunning)
        {
            return;
        }
        if (touchCount > 0)
        {
            GameInfo.instance.PlaySFX(1);
            DestroyElement();
            
        }
        else {
            GameInfo.instance.PlaySFX(0);
            StartCoroutine(WaitForHit(Random.Range(0, 1)));
            touchCount++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isRunning)
        {
            // curPoint is in the parent's local space, so it is converted to world space before
            // moving.
            Vector3 target = transform.parent.TransformPoint(curPoint);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            Vector3 bac = transform.eulerAngles;
            Vector2 self = Vector2.zero;
            self.x = transform.position.x - target.x;
            self.y = transform.position.y - target.y;
            // This is the angle from the target to the element plus 90 degrees. With the target
            // straight to the right, the vector points left, atan2 gives 180, and z turns toward
            // 270.
            float angle = Mathf.Atan2(self.y, self.x) * Mathf.Rad2Deg + 90;
            bac.z = Mathf.LerpAngle(bac.z, angle, speed * (Time.deltaTime * 60));
            transform.eulerAngles = bac;

            curRunTime += speed * Time.deltaTime;

            // Animation runs at speed minus 3, with 1 used when that is zero or below: speed 5
            // gives 2, any speed up to 3 gives 1, and speed 3.5 gives 0.5.
            float checkSpeed = speed - 3 <= 0 ? 1 : speed - 3;
            if (GameInfo.instance.playType != PlayType.JIGUANG)
            {
                skeletonGraphic.timeScale = checkSpeed;
            }
        }
        // The integer threshold of 5 to 9 is drawn again each frame and is checked even while the
        // element is stopped.
        if (curRunTime > Random.Range(5, 10))
        {
            curPoint = GetRandomPoint();
        }
        if (transform.localPosition.x < minPos_x || transform.localPosition.x > maxPos_x)
        {
            curPoint = GetRandomPoint(true);
        }
        if (transform.localPosition.y < minPos_y || transform.localPosition.y > maxPos_y)
        {
            curPoint = GetRandomPoint(true);
        }
    }
    void OnCollisionStay2D()
    {
        if (curRunTime > Random.Range(1, 3))
        {
            curPoint = GetRandomPoint();
        }
    }
}
