/*
 * Drops an obstacle sprite onto the road once the car comes within a random distance of it. Init
 * must run first: it rolls the trigger distance and a tilt angle, derives the landing height from
 * that angle, places the crack mark, and parks the sprite fully transparent at startHeight. Update
 * then compares z distances each frame and fires once, running fade-in, drop and rotation tweens
 * together. When the drop completes it plays a sound and shakes the camera, and a delayed
 * ShowCrack reveals the crack just before the drop ends.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class FallinObstacle : MonoBehaviour {


    public float height = 0.5f;
    public float heightMin = 0.4f;
    public float crackPos = 0.5f;

    public float startHeight;
    public float fallinStartDistanceMin;
    public float fallinStartDistanceMax;
    private float fallinStartDistance;
    public float angleMin;
    public float angleMax;
    public EaseType ease;
    public EaseType easeRot;
    public float fallinDuration;
    public float shakeAmount = 10;

    bool isFalled = false;
    bool isStart = false;

    public SpriteRenderer crackObj;
    public Obstacle fallinObj;
    public Vector3 fallingObjStartAngle;
    Vector3 targetPos;
    Vector3 targetAngle;
    Color targetColor;

    public CustomSpriteAni hitAni;

    public ObjectManager manager;

	void Start () {
	}

    public void Init()
    {
        fallinStartDistance = UnityEngine.Random.Range(fallinStartDistanceMin, fallinStartDistanceMax);
        targetAngle = new Vector3(0, 0, UnityEngine.Random.Range(angleMin, angleMax));
        targetColor = fallinObj.sprite.color;
        targetPos = fallinObj.transform.localPosition;

        Vector3 pos = fallinObj.transform.localPosition;
        // Landing y is sin of twice the absolute angle in radians, scaled by height and offset by
        // heightMin: an angle of 45 gives sin(90 degrees) = 1, so y = 0.5 + 0.4 = 0.9 with the
        // defaults, while an angle of 0 gives 0.4.
        targetPos = new Vector3(pos.x, Mathf.Sin(Mathf.Abs(targetAngle.z) / 180 * Mathf.PI * 2) * height + heightMin, pos.z);

        // Only tilts beyond 5 degrees move the crack; x = cos(angle) * crackPos, negated for
        // positive angles, so an angle of 60 with crackPos 0.5 puts it at -0.25.
        if (Mathf.Abs(targetAngle.z) > 5)
        {
            pos = crackObj.transform.localPosition;
            if (targetAngle.z < 0)
                crackObj.transform.localPosition = new Vector3(Mathf.Cos(targetAngle.z / 180 * Mathf.PI) * crackPos, pos.y, pos.z);
            else
                crackObj.transform.localPosition = new Vector3(Mathf.Cos(targetAngle.z / 180 * Mathf.PI) * -crackPos, pos.y, pos.z);
        }
        fallinObj.transform.localPosition = new Vector3(targetPos.x, startHeight, targetPos.z);
        fallinObj.transform.localEulerAngles = Vector3.zero;

        fallinObj.sprite.color = new Color(targetColor.r, targetColor.g, targetColor.b, 0);

        isStart = true;
        isFalled = false;
        fallinObj.isCarHit = false;

        // Both stay hidden until Falling activates the sprite and ShowCrack activates the crack.
        crackObj.gameObject.SetActive(false);
        fallinObj.gameObject.SetActive(false);

        fallinObj.gameObject.name = gameObject.name;
    }
	
    // Update is called once per frame
	void Update () {
        if (isStart && !isFalled)
        {
            // Fires once this obstacle is less than fallinStartDistance ahead of the car in z;
            // setting isFalled keeps it from firing again until the next Init.
            if (transform.localPosition.z - DriveManager.Instance.CarObj.transform.localPosition.z < fallinStartDistance)
            {
                isFalled = true;
                Falling();

                // The crack appears 0.1 s before the drop tween finishes.
                Invoke("ShowCrack", fallinDuration - 0.1f);
            }
        }
	}

    private void ShowCrack()
    {
        if(hitAni != null)
        {
            hitAni.Play();
        }
        crackObj.gameObject.SetActive(true);
    }

    private void Falling()
    {
        fallinObj.gameObject.SetActive(true);

        HOTween.To(fallinObj.sprite, 0.5f, 
            new TweenParms()
            .Prop("color", targetColor));

        HOTween.To(fallinObj.transform, fallinDuration,
            new TweenParms()
            .Prop("localPosition", targetPos)
            .Ease(ease)
            .OnComplete(() =>
            {
                GameManager.Instance.Play("game_fall");
                // Shake grows as the rolled trigger distance shrinks: with a max of 10, a rolled 6
                // and shakeAmount 10, the shake is 10 + 0.4 * 10 = 14.
                DriveManager.Instance.ShakeCam(shakeAmount + ((fallinStartDistanceMax - fallinStartDistance) / fallinStartDistanceMax) * shakeAmount, ShakeCamType.VERTICAL);
            }));

        
        // Uses the same duration as the drop so the rotation and the fall finish together.
        HOTween.To(fallinObj.transform, fallinDuration,
           new TweenParms()
           .Prop("localRotation", targetAngle)
           .Ease(easeRot));
    }
}
