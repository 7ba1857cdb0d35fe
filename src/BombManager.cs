/*
 * Drops a row of bombs ahead of a car, spacing them farther apart the faster it goes. StartAni
 * places and shows this group, hides each bomb's effect and starts one delayed PlayAni coroutine
 * per bomb, which then calls StartDrop.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class BombManager : MonoBehaviour
{
    public BombObject[] bombs;
    public EaseType ease;
    //폭탄 사이의 거리.
    public float bombDistance = 10f;
    //폭탄 사이의 시간.
    public float aniDelayGap = 0.2f;
    //폭탄 시작 위치.
    public float distance = 20f;
    //떨어지는 시작 높이.
    public float startDropPos = 5f;
    //떨어지는 끝 높이.
    public float finishDropPos = 1f;
    //떨어지는 시간.
    public float dropDuration = 0.2f;
    //폭탄 날리기 파워.
    public float blowPower = 10f;

    /// <summary>
    /// Bounds for bombDistance in StartAni: speed 0 gives 10, settingMaxSpeed gives 20, half of it
    /// gives 15.
    /// </summary>
    private float bombDistanceMin = 10;
    private float bombDistanceMax = 20;

    //폭탄 날리기.
    public void StartAni(Car car)
    {
        GameManager.Instance.Play("FlyFlight", false, gameObject);

        //폭탄들 거리 조절.
        bombDistance = bombDistanceMin + ((car.speed / GameManager.Instance.settingMaxSpeed) * (bombDistanceMax - bombDistanceMin));

        // Places the group ahead of the car by speed × dropDuration × 100 plus distance; speed 0.5
        // with the defaults gives 10 + 20 = 30.
        transform.localPosition = new Vector3(car.transform.localPosition.x, 0, car.transform.localPosition.z + car.speed * dropDuration * 100 + distance);

        gameObject.SetActive(true);
        for (int i = 0; i < bombs.Length; i++)
        {
            bombs[i].effect.gameObject.SetActive(false);
            // Bomb i starts aniDelayGap × i later and lands bombDistance × i farther; with 0.2 and
            // 15, bomb 2 starts at 0.4 s, 30 ahead.
            StartCoroutine(PlayAni(aniDelayGap * i, bombs[i], bombDistance * i));
        }

        // The first bomb has no delay, so this fires as it lands.
        Invoke("LightOn", dropDuration);
    }

    void LightOn()
    {
        DriveManager.Instance.BombLight();
    }

    IEnumerator PlayAni(float delay, BombObject bomb, float distance)
    {
        yield return new WaitForSeconds(delay);

        bomb.StartDrop(distance, startDropPos, finishDropPos, dropDuration, ease);
    }
}
