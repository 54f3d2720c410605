/*
 * Shakes this object's position for one second and keeps the first instance as the static
 * reference, which later instances leave unchanged.
 */
using DG.Tweening;
using UnityEngine;
[DisallowMultipleComponent]
public class ShakeCamera : MonoBehaviour
{
    public static ShakeCamera instance;
    public void Shake()
    {
        //切换摄像机抖动效果
        this.transform.DOShakePosition(1, new Vector3(3, 3, 0), 10, 90, false, true);
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            return;
    }
}
