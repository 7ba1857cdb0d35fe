/*
 * Plays a bombing effect. Bombs fall in turn from above onto their scene-placed spots, and each
 * landing swaps a bomb for an explosion animation with a sound. The fourth landing launches a
 * spinning zombie. Awake records the spots and resets. StartEffect resets again and starts the
 * drop one second later.
 */
using UnityEngine;
using Holoville.HOTween;

public class CityExplosionEffect : MonoBehaviour
{
    public Transform[] bombs;
    public UISpriteAnimation[] anis;
    
    private Vector3[] bombTargetPos;
    
    public UISpriteAnimation zombie;
    public Vector3 zombieFlyPos;
    private Vector3 zombieInitPos;
    
    public float dropDuration = 0.5f;
    public float bombsDelay = 0.2f;
    
    void Awake()
    {
        // Captures the editor positions before Init lifts the bombs, so they become the landing
        // targets. anis is indexed in step with bombs and needs at least as many entries.
        zombieInitPos = zombie.transform.localPosition;
        
        bombTargetPos = new Vector3[bombs.Length];
        for (int i = 0; i < bombTargetPos.Length; i++)
        {
            bombTargetPos[i] = bombs[i].localPosition;
        }
        
        Init();
    }
    
    private void Init()
    {
        for (int i = 0; i < bombs.Length; i++)
        {
            // Keeps x and z and lifts y to 100, so each bomb falls straight down.
            bombs[i].localPosition = new Vector3(bombTargetPos[i].x, 100f, bombTargetPos[i].z);
            
            bombs[i].gameObject.SetActive(false);
            anis[i].gameObject.SetActive(false);
        }

        zombie.transform.localPosition = zombieInitPos;
        zombie.transform.localEulerAngles = Vector3.zero;
        zombie.Play();
    }

    public void StartEffect()
    {
        Init();
        Invoke("StartAnimation", 1f);
    }

    void OnDestroy()
    {
        CancelInvoke("StartAnimation");
    }
    
    private void StartAnimation()
    {
        if (this.gameObject == null || !gameObject.activeSelf) {
            return;
        }

        GameManager.Instance.Play("FlyFlight", false, this.gameObject, 0.3f);

        for (int i = 0; i < bombs.Length; i++)
        {
            bombs[i].gameObject.SetActive(true);

            int idx = i;
                // Drops are staggered by bombsDelay * i: with the defaults, bomb 2 starts at 0.4 s
                // and lands at 0.9 s. idx gives each callback its own index.
                HOTween.To(bombs[i], dropDuration, new TweenParms().Prop("localPosition", bombTargetPos[i]).Ease(EaseType.EaseInCirc).Delay(bombsDelay * i).OnComplete(() => {

                    if (this.gameObject == null) {
                        return;
                    }

                    anis[idx].gameObject.SetActive(true);
                    anis[idx].ResetToBeginning();
                    anis[idx].Play();
                    bombs[idx].gameObject.SetActive(false);

                    GameManager.Instance.Play("crash_obj_boom1", false, anis[idx].gameObject, 0.45f);

                    // Tied to index 3, so with fewer than four bombs the zombie never flies.
                    if (idx == 3)
                    {
                        FlyZombie();
                    }
                }));
        }
    }

    private void FlyZombie()
    {
        zombie.Pause();
        GameManager.Instance.Play("crash_zombie02_man01", false, zombie.gameObject);
        zombie.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
        HOTween.To(zombie.transform, 1f, new TweenParms().Prop("localPosition", zombieFlyPos).Prop("localEulerAngles", new Vector3(0, 0, Random.Range(0f, 360f))).Ease(EaseType.EaseOutCirc));
    }
}
