/*
 * List row for one car. SetData stores the car and index, greys out unowned cars and, for owned
 * ones, shows the lights and shadow and starts the looping light pulse. Jump starts a hop chain on
 * the car texture, and DoJump keeps repeating it until StopJump sets a flag.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class CarListItem : ListItem  {
	
	public UITexture		texture;
	CarData					thisData;
	
	int thisIndex;
	
	public GameObject		light1;
	public UISprite			light1Sprite;
	
	public GameObject		light2;
	
	public GameObject		shadow;
	
	public float			jumpDelay = 1.0f;
	
	void Start()
	{
	}
	
	public int GetIndex()
	{
		return thisIndex;
	}
	
	public CarData GetData()
	{
		return thisData;	
	}
	
	/// <summary>
	/// Checked by DoJump before each repeat, so a stop only takes effect after the current hop
	/// lands.
	/// </summary>
	bool isStop;
	
	public void TestResetCarRemain()
	{
		// Acts only for an owned car with no upgrade costs that already has a hasCarFinish entry;
		// that entry is reset to the current time and the car list and main screen are refreshed.
		if(thisData.own)
		{
			if(thisData.upgradeCost == null || thisData.upgradeCost.Count == 0)
			{
				if(GameManager.Instance.playerData.hasCarFinish.ContainsKey(thisData.carId.ToString()))
				{
					GameManager.Instance.playerData.hasCarFinish[thisData.carId.ToString()] = GameManager.Instance.GetCurrentTime();
					GameManager.Instance.UpdateCarList();
					MainManager.Instance.init();
				}
			}
		}
	}
	
	public void SetData(int index, CarData data)
	{
		thisIndex = index;
		thisData = data;
		texture.mainTexture = Resources.Load("Graphic/car/" + thisData.texture) as Texture2D;
		texture.color = data.own ? Color.white : Color.gray;
		texture.MakePixelPerfect();
		
		if(data.own)
		{
			light1.SetActive(true);
			light2.SetActive(true);
			
			shadow.SetActive(true);
			
			SpinLight();
		}else
		{
			light1.SetActive(false);
			light2.SetActive(false);
			shadow.SetActive(false);
			
			GameManager.Instance.RemoveTweenObject(light1.transform);
		}
	}
	
	void SpinLight()
	{
		if(!light1.activeSelf)
			return;
		
		GameManager.Instance.RemoveTweenObject(light1.transform);
		// Toggles light1's X scale between 0 and 1.64 each second and calls itself on completion,
		// so the pulse runs for as long as light1 is active.
		HOTween.To(light1.transform, 1.0f, new TweenParms().Prop("localScale", new PlugVector3X(light1.transform.localScale.x == 0f ? 1.64f : 0f)).OnComplete(SpinLight));
	}

	public void OnClick()
	{
		MainManager.Instance.carListObject.carGrid.CenterOn(transform);
		
		GameManager.DebugLog("OnClick!!  " + gameObject.name);
	}
	
	public void Jump()
	{
		GameManager.Instance.RemoveTweenObject(texture.transform);
		isStop = false;
		HOTween.To(texture.transform, 0.25f, new TweenParms().Prop("localPosition", new PlugVector3Y(30f)).Ease(EaseType.EaseOutCirc).OnComplete(()=>{
				
			HOTween.To(texture.transform, 0.25f, new TweenParms().Prop("localPosition", new PlugVector3Y(0f)).Ease(EaseType.EaseInCirc).OnComplete(DoJump));
		}));
	}
	
	public void StopJump()
	{
		isStop = true;
	}
	
	void DoJump()
	{
		GameManager.Instance.RemoveTweenObject(texture.transform);
		if(isStop)
			return;
		
		// Each repeat hop waits jumpDelay before rising 30 units, while the first hop from Jump
		// rises at once.
		HOTween.To(texture.transform, 0.25f, new TweenParms().Prop("localPosition", new PlugVector3Y(30f)).Delay(jumpDelay).Ease(EaseType.EaseOutCirc).OnComplete(()=>{
				
			HOTween.To(texture.transform, 0.25f, new TweenParms().Prop("localPosition", new PlugVector3Y(0f)).Ease(EaseType.EaseInCirc).OnComplete(DoJump));
		}));
	}

	public void OnBuyClick()
	{
		GameManager.DebugLog("OnBuyclick!!  " + thisData.carName);
		MainManager.Instance.BuyCar(thisData);
	}
}
