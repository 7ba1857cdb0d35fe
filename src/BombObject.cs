/*
 * Drops one bomb of a group and applies its blast on landing. StartDrop records the landing z,
 * puts the bomb at the start height and tweens it down; when the tween completes, Bomb shakes the
 * camera, hits obstacles and zombies over one bomb spacing, hides the bomb and plays its effect
 * and sound.
 */
using UnityEngine;
using Holoville.HOTween;

public class BombObject : MonoBehaviour
{
    public CustomSpriteAni effect;
    /// <summary>
    /// Landing z in the parent's space, start of the blast range.
    /// </summary>
    float thisPos;

    public void StartDrop(float distance, float startDropPos, float finishDropPos, float dropDuration, EaseType ease)
    {
        thisPos = transform.parent.localPosition.z + distance;

        gameObject.SetActive(true);

        Vector3 pos = transform.localPosition;

        transform.localPosition = new Vector3(pos.x, startDropPos, distance);

        effect.transform.localPosition = new Vector3(0, -0.63f, distance);
        gameObject.SetActive(true);

        HOTween.To(transform, dropDuration, new TweenParms().Prop("localPosition", new Vector3(pos.x, finishDropPos, distance)).Ease(ease)
             .OnComplete(Bomb));
    }

    void Bomb()
    {
        DriveManager.Instance.ShakeCam(0.5f, ShakeCamType.VERTICAL);
        // With thisPos 45 and bombDistance 15, the range is 45 to 60.
        DriveManager.Instance.obstacleManager.Bomb(thisPos, thisPos + DriveManager.Instance.CarObj.bomb.bombDistance);
        DriveManager.Instance.zombieManager.Bomb(thisPos, thisPos + DriveManager.Instance.CarObj.bomb.bombDistance);
        gameObject.SetActive(false);
        effect.gameObject.SetActive(true);
        effect.Play();
        //폭탄 사운드 나기.
        GameManager.Instance.Play("crash_obj_boom1", false, effect.gameObject);
    }
}
