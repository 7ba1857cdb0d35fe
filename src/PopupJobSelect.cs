/*
 * Lets the player pick one of three jobs, or shows the current one. SetSelect opens the selection
 * window with nothing highlighted. SetView opens a read-only window that marks the job stored in
 * playerData.type. Picking takes two taps: the first tap on a job highlights it, and a second tap
 * on the same job asks for confirmation. The confirmation callback stores the job as a 1-based
 * number and destroys the popup.
 */
using Holoville.HOTween;
using JsonFx.Json;
using Tapjoy;
using UnityEngine;

public class PopupJobSelect : Popup
{
	public UILabel[] jobNames;
	public UILabel[] jobDescs;
	public GameObject[] selectObj;
	public GameObject[] viewSelectObj;
	public UILabel descLabel;
	public GameObject selectWindow;
	public GameObject viewWindow;
	public UILabel[] jobNamesView;
	public UILabel[] jobDescsView;
	/// <summary>
	/// Holds the 1-based number of the job highlighted last; it starts at 0, meaning none.
	/// </summary>
	private int currentSelectJob;
	
	private void OnDestroy()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Init()
	{
		base.Init();
	}
	
	public void SetSelect()
	{
		GameManager.DebugLog("SetSelect!!");
		selectWindow.SetActive(true);
		viewWindow.SetActive(false);
		SetText();
		SetFocus(-1);
	}
	
	public void SetView()
	{	GameManager.DebugLog("SetView!!");
		selectWindow.SetActive(false);
		viewWindow.SetActive(true);
		SetText();
	}
	
	public void OnSelectJob1()
	{
		selectJob(1);
	}
	
	public void OnSelectJob2()
	{
		selectJob(2);
	}
	
	public void OnSelectJob3()
	{
		selectJob(3);
	}
	
	private void selectJob(int job)
	{
		// For example, tapping job 2 once highlights index 1. Tapping it again opens the
		// confirmation with the name from jobNames[1].
		if(currentSelectJob == job)
		{
			UIManager.Instance.OpenMessage(string.Format(GameManager.Instance.GetTextKey("select_job"), jobNames[job-1].text), PopupType.MESSAGE_CONFIRM, popupCallback);
		}
		else
		{
			currentSelectJob = job;
			SetFocus(job - 1);
		}
	}
	
	private void SetFocus(int focus)
	{
		// Passing -1 matches no index, so every highlight is hidden.
		for(int i=0; i<selectObj.Length; i++)
		{
			selectObj[i].SetActive(i == focus);	
		}
	}
	
	/// <summary>
	/// Runs only after the player confirms; the job is stored, the main menu's player info shows it,
	/// and the popup is destroyed directly, not slid out.
	/// </summary>
	private void popupCallback()
	{
		SetJob(currentSelectJob);
		if(MainManager.Instance != null)
		{
			MainManager.Instance.UpdatePlayerInfo();
		}
		destroyObj();
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	private void SetJob(int job)
	{
		GameManager.Instance.playerData.type = job;
	}
	
	private void OnEnable()
	{
		// Texts and view markers are refreshed on each enable, so they follow the current language
		// and stored job.
		SetText();	
	}
	
	private void SetText()
	{
		jobNames[0].text = GameManager.Instance.GetTextKey("mechanic");
		jobNames[1].text = GameManager.Instance.GetTextKey("shooter");
		jobNames[2].text = GameManager.Instance.GetTextKey("crazy");
		jobDescs[0].text = GameManager.Instance.GetTextKey("job_mechanic");
		jobDescs[1].text = GameManager.Instance.GetTextKey("job_shooter");
		jobDescs[2].text = GameManager.Instance.GetTextKey("job_crazy");
		descLabel.text = GameManager.Instance.GetTextKey("job_warning");
		jobNamesView[0].text = GameManager.Instance.GetTextKey("mechanic");
		jobNamesView[1].text = GameManager.Instance.GetTextKey("shooter");
		jobNamesView[2].text = GameManager.Instance.GetTextKey("crazy");
		jobDescsView[0].text = GameManager.Instance.GetTextKey("job_mechanic");
		jobDescsView[1].text = GameManager.Instance.GetTextKey("job_shooter");
		jobDescsView[2].text = GameManager.Instance.GetTextKey("job_crazy");
		// The markers compare against the 1-based numbers that SetJob stores. A type of 0 marks
		// none.
		viewSelectObj[0].SetActive(1 == GameManager.Instance.playerData.type);
		viewSelectObj[1].SetActive(2 == GameManager.Instance.playerData.type);
		viewSelectObj[2].SetActive(3 == GameManager.Instance.playerData.type);
	}
}
