/*
 * Pools the objects that appear along a scrolling road: named obstacles and falling obstacles,
 * random road decorations drawn from Objects, and one repeating static object. Awake scales the
 * pool sizes to device quality, and Init destroys every obstacle and rebuilds the road pool. On
 * each update the caller passes the car position. RemoveObjList then deactivates everything behind
 * it and returns it to the pools before new objects are spawned. UpdateRoad spawns through the
 * virtual CreateObject, and UpdateBg spawns through CreateRamdomObject. The helper methods convert
 * level data from editor coordinates. currentAlpha is applied both to live obstacles and to each
 * new spawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each pooled object is parked inactive in a disable list and moved to the matching enable list
/// while it is on the road.
/// </summary>
public class ObjectManager : MonoBehaviour {
	/// <summary>
	/// Objects holds the prefabs copied into the road pool, and enableObjList holds the road pieces
	/// that are active.
	/// </summary>
	public GameObject[] Objects;    private List<GameObject> enableObjList = new List<GameObject>();
    private List<GameObject> disableObjList = new List<GameObject>();
	/// <summary>
	/// Size of the road pool that Init builds, after Awake has scaled it.
	/// </summary>
	public int maxNum;
	/// <summary>
	/// Bounds for Random.Range with ints, where the upper bound is exclusive, so 2 and 5 give 2 to
	/// 4 road pieces per call.
	/// </summary>
	public int roadMinNum;
	public int roadMaxNum;
	public bool isRandomNum = false;
	public int[] objectNumsAtOnce;

	public bool isRandomPos;
	public Vector2[] objectPos;
	public float minPos;
	public float maxPos;
	/// <summary>
	/// Raised by sortPosition and sortPositionRandom to the largest converted y seen; Init does not
	/// reset it.
	/// </summary>
	public float maxAway = 0f;    //라인 중 최대치
    public float minObjectGap;    //오브젝트 간격
	public GameObject staticObjects;
	//static objects management
	List<GameObject> enableStaticObjList = new List<GameObject>();
    List<GameObject> disableStaticObjList = new List<GameObject>();
	/// <summary>
	/// Counts calls to CreateRamdomObject; a static object is placed when the count reaches
	/// staticObjectShowCount, and the count then restarts at zero.
	/// </summary>
	int staticCount = 0;

    /// <summary>
    /// Keyed by object name. An obstacle moves between enableList and disableList under the same
    /// key, and the fallin pair works the same way.
    /// </summary>
    public Dictionary<string, List<Obstacle>> enableList = new Dictionary<string, List<Obstacle>>();
    public Dictionary<string, List<Obstacle>> disableList = new Dictionary<string, List<Obstacle>>();
    public Dictionary<string, List<FallinObstacle>> enableFallinList = new Dictionary<string, List<FallinObstacle>>();
    public Dictionary<string, List<FallinObstacle>> disableFallinList = new Dictionary<string, List<FallinObstacle>>();

    /// <summary>
    /// Stored by SetAlpha so that obstacles spawned later get the same transparency.
    /// </summary>
    public float currentAlpha = 1f;

	/// <summary>
	/// staticCount is incremented before the equality test, so a value of 0 or less never matches
	/// and no static object is placed.
	/// </summary>
	public int staticObjectShowCount = 10;		// The number that a object is drawed one time.

	/// <summary>
	/// Random offset range around each panic zombie. panicZombieCount is compared against an int
	/// loop counter, so 5 adds five extra zombies.
	/// </summary>
	public float panicZombiePosLimit = 1f;
	public float panicZombieCount = 5f;

	/// <summary>
	/// Low quality keeps 30% of each count and Middle keeps 50%, both rounded up, so maxNum 7
	/// becomes 3 (2.1) or 4 (3.5). Road counts are scaled only when they are positive, and other
	/// qualities leave every count unchanged.
	/// </summary>
	private void Awake () {
		switch (GameManager.Instance.deviceQuality) {
			case DeviceQuality.Low:
				maxNum = Mathf.CeilToInt(maxNum * 0.3f);
				if (roadMinNum > 0) {
					roadMinNum = Mathf.CeilToInt(roadMinNum * 0.3f);
				}
				if (roadMaxNum > 0) {
					roadMaxNum = Mathf.CeilToInt(roadMaxNum * 0.3f);
				}
				break;
			case DeviceQuality.Middle:
				maxNum = Mathf.CeilToInt(maxNum * 0.5f);
				if (roadMinNum > 0) {
					roadMinNum = Mathf.CeilToInt(roadMinNum * 0.5f);
				}
				if (roadMaxNum > 0) {
					roadMaxNum = Mathf.CeilToInt(roadMaxNum * 0.5f);
				}
				break;
		}
    }

    /// <summary>
    /// Only active obstacles are recolored here; pooled ones receive currentAlpha when they are
    /// spawned again. Obstacles already hit by the car are skipped and keep their current color.
    /// </summary>
    public void SetAlpha(float alpha) {
        currentAlpha = alpha;
        GameManager.DebugLog("SetAlpha   " + gameObject.name + "//" + alpha);

        foreach(KeyValuePair<string, List<Obstacle>> pair in enableList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                Obstacle obs = pair.Value[i];
                if (obs.isCarHit) continue;
                Color imgColor = obs.sprite.color;
                obs.sprite.color = new Color(imgColor.r, imgColor.g, imgColor.b, alpha);
            }
        }

        foreach(KeyValuePair<string, List<FallinObstacle>> pair in enableFallinList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                FallinObstacle obs = pair.Value[i];
                if (obs.fallinObj.isCarHit) continue;
                Color imgColor = obs.fallinObj.sprite.color;
                obs.fallinObj.sprite.color = new Color(imgColor.r, imgColor.g, imgColor.b, alpha);
                imgColor = obs.crackObj.color;
                obs.crackObj.color = new Color(imgColor.r, imgColor.g, imgColor.b, alpha);
            }
        }
    }

    /// <summary>
    /// Calls Bomb on every active obstacle whose local z lies in startPos to finishPos, both ends
    /// included. Keys containing "item" are skipped for plain obstacles only; falling obstacles are
    /// not filtered by key.
    /// </summary>
    public void Bomb(float startPos, float finishPos) {
        foreach(KeyValuePair<string, List<Obstacle>> pair in enableList) {
			if (pair.Key.Contains("item")) {continue;}
            for (int i = 0; i < pair.Value.Count; i++) {
                if (pair.Value[i].transform.localPosition.z >= startPos) {
					if (pair.Value[i].transform.localPosition.z <= finishPos) {
						pair.Value[i].Bomb();
					}
                }
            }
        }

        foreach(KeyValuePair<string, List<FallinObstacle>> pair in enableFallinList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                if (pair.Value[i].transform.localPosition.z >= startPos) {
					if (pair.Value[i].transform.localPosition.z <= finishPos) {
                    	pair.Value[i].fallinObj.Bomb();
					}
                }
            }
        }
    }

    /// <summary>
    /// Destroys the obstacles in all four dictionaries and empties them, then builds a fresh road
    /// pool of maxNum inactive copies. The static object lists are left untouched.
    /// </summary>
    public virtual void Init() {
        foreach(KeyValuePair<string, List<Obstacle>> pair in enableList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                GameObject.Destroy(pair.Value[i].gameObject);
            }
        }

        foreach(KeyValuePair<string, List<Obstacle>> pair in disableList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                GameObject.Destroy(pair.Value[i].gameObject);
            }
        }

        foreach(KeyValuePair<string, List<FallinObstacle>> pair in enableFallinList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                GameObject.Destroy(pair.Value[i].gameObject);
            }
        }

        foreach(KeyValuePair<string, List<FallinObstacle>> pair in disableFallinList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                GameObject.Destroy(pair.Value[i].gameObject);
            }
        }

        enableList.Clear();
        disableList.Clear();
        disableFallinList.Clear();
        enableFallinList.Clear();

        if(Objects != null && Objects.Length>0){
            // The whole road pool, active and disabled, is destroyed before it is built again.
            if(enableObjList.Count>0 || disableObjList.Count>0){
                for (int i = 0; i < enableObjList.Count; i++) {
                    GameObject.Destroy(enableObjList[i]);
                }
                for (int i = 0; i < disableObjList.Count; i++) {
                    GameObject.Destroy(disableObjList[i]);
                }
            }
            enableObjList.Clear();
            disableObjList.Clear();
            
            for (int i = 0; i < maxNum; i++) {
                // The int Range upper bound is exclusive, so every prefab index can be picked.
                GameObject obj = Objects[UnityEngine.Random.Range(0, Objects.Length)];
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                // Each copy keeps the prefab's own local position until CreateRamdomObject moves
                // it.
                go.transform.parent = transform;
                go.transform.localPosition = obj.transform.localPosition;
                go.SetActive(false);
                disableObjList.Add(go);
            }
        }
	}

    /// <summary>
    /// Recycles everything behind carPos first, then spawns each level entry through CreateObject.
    /// </summary>
    public void UpdateRoad(float carPos, List<LevelObjectData> objList) {
		RemoveObjList(carPos);

        for (int i = 0; i < objList.Count; i++) {
            CreateObject(objList[i]);
        }
	}

	/// <summary>
	/// Recycles behind carPos, then scatters road pieces between roadMin and roadMax.
	/// </summary>
	public void UpdateBg(float carPos, float roadMin, float roadMax){
		RemoveObjList(carPos);
		CreateRamdomObject(roadMin, roadMax); 
	}

    /// <summary>
    /// Creates the list the first time a key is used, so callers never need to check for the key.
    /// </summary>
    void AddDic(Dictionary<string, List<Obstacle>> dic, string key, Obstacle obs) {
        if (dic.ContainsKey(key)) {
            dic[key].Add(obs);
        } else {
            dic.Add(key, new List<Obstacle>(){obs});
        }
    }

    void AddDic(Dictionary<string, List<FallinObstacle>> dic, string key, FallinObstacle obs) {
        if (dic.ContainsKey(key)) {
            dic[key].Add(obs);
        } else {
            dic.Add(key, new List<FallinObstacle>(){obs});
        }
    }

    void AddDic(Dictionary<string, List<int>> dic, string key, int idx) {
        if (dic.ContainsKey(key)) {
            dic[key].Add(idx);
        } else {
            dic.Add(key, new List<int>(){idx});
        }
    }

	/// <summary>
	/// Deactivates and pools every object whose local z is less than carPos. Null entries and
	/// obstacles hit by the car stay in the active lists. Indices are collected first and removed
	/// afterwards so that the lists do not shrink while they are being scanned.
	/// </summary>
	public void RemoveObjList(float carPos){
        Dictionary<string, List<int>> removeDic = new Dictionary<string, List<int>>();
        
        //장애물
        foreach(KeyValuePair<string, List<Obstacle>> pair in enableList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                if (pair.Value[i] == null) continue;
                if (pair.Value[i].isCarHit) continue;
                if (pair.Value[i].transform.localPosition.z < carPos) {
                    pair.Value[i].gameObject.SetActive(false);
                    AddDic(disableList, pair.Key, pair.Value[i]);
                    AddDic(removeDic, pair.Key, i);
                }
            }
        }
        // Indices were recorded in ascending order, so removing from the last one keeps earlier
        // indices valid; for indices 1 and 3, 3 goes first, then 1.
        foreach(KeyValuePair<string, List<int>> pair in removeDic) {
            for (int i = pair.Value.Count-1; i >= 0; i--) {
                enableList[pair.Key].RemoveAt(pair.Value[i]);
            }
        }
        removeDic.Clear();

        //떨어지는 장애물
        foreach(KeyValuePair<string, List<FallinObstacle>> pair in enableFallinList) {
            for (int i = 0; i < pair.Value.Count; i++) {
                if (pair.Value[i] == null) continue;
                if (pair.Value[i].fallinObj.isCarHit) continue;
                if (pair.Value[i].transform.localPosition.z < carPos) {
                    pair.Value[i].gameObject.SetActive(false);
                    AddDic(disableFallinList, pair.Key, pair.Value[i]);
                    AddDic(removeDic, pair.Key, i);
                }
            }
        }
        //장애물 제거
        foreach(KeyValuePair<string, List<int>> pair in removeDic) {
            for (int i = pair.Value.Count-1; i >= 0; i--) {
                enableFallinList[pair.Key].RemoveAt(pair.Value[i]);
            }
        }
        removeDic.Clear();

        //도로
        List<int> removeIdx = new List<int>();
        // Road pieces follow the same collect-then-remove pattern.
        for (int i = 0; i < enableObjList.Count; i++) {
			if (enableObjList[i].transform.localPosition.z < carPos) {
                enableObjList[i].SetActive(false);
				disableObjList.Add(enableObjList[i]);
                removeIdx.Add(i);
			}      
		}
        for (int i = removeIdx.Count-1; i >= 0; i--) {
            enableObjList.RemoveAt(removeIdx[i]);
        }
        //static objects
        for (int i = enableStaticObjList.Count - 1; i >= 0; i--) {
			if(enableStaticObjList[i].transform.localPosition.z < carPos){
				GameObject removeObj = enableStaticObjList[i];
				removeObj.SetActive(false);
				disableStaticObjList.Add(removeObj);
                enableStaticObjList.Remove(removeObj);
			}
		}
        removeIdx.Clear();
	}

	/// <summary>
	/// Every staticObjectShowCount-th call places the static object at z = roadMin, reusing a
	/// pooled copy before instantiating a new one. Road pieces are then taken from the end of the
	/// pool, stopping early if the pool runs out.
	/// </summary>
	public void CreateRamdomObject(float roadMin, float roadMax){
        //static object
		if(staticObjects!=null) {
		    staticCount++;
			if(staticCount==staticObjectShowCount){
				GameManager.DebugLog("CreateRandomObject  "+staticCount+"//"+ staticObjectShowCount+"//"+ disableStaticObjList.Count+"//"+enableStaticObjList.Count);
                GameObject goo = null;
                if(disableStaticObjList.Count>0){
                    goo = disableStaticObjList[0];
                    disableStaticObjList.Remove(goo);
                }else{
                    goo = GameObject.Instantiate(staticObjects) as GameObject;
                    goo.transform.parent = transform;
                }
                goo.SetActive(true);
                enableStaticObjList.Add(goo);
				Vector3 pos = staticObjects.transform.localPosition;
                // Keeps the prefab's x and y and changes only the depth.
                goo.transform.localPosition = new Vector3(pos.x, pos.y, roadMin);

				staticCount=0;
			}
		}
        //create road object
        if(disableObjList.Count>0){
            // Equal bounds return that value; otherwise the result is at most roadMaxNum - 1.
            int roadObjectCount = UnityEngine.Random.Range(roadMinNum, roadMaxNum);
            for (int i = 0; i < roadObjectCount; i++) {
                if(disableObjList.Count<=0) break;
                GameObject obj = disableObjList[disableObjList.Count-1];
                obj.SetActive(true);
                // Float Range includes both ends, so x falls in minPos to maxPos and z in roadMin
                // to roadMax.
                float posX = UnityEngine.Random.Range(minPos, maxPos);//도로위치 범위
                float posZ = UnityEngine.Random.Range(roadMin, roadMax);
                Vector3 pos = obj.transform.localPosition;
                obj.transform.localPosition = new Vector3(posX, pos.y, posZ);
                enableObjList.Add(obj);
                disableObjList.RemoveAt(disableObjList.Count-1);
            }
        }
    }

    /// <summary>
    /// Does nothing here; UpdateRoad relies on an override to turn each entry into objects.
    /// </summary>
    public virtual void CreateObject(LevelObjectData data) {}

    public void CreateDataObject(float distance, LevelObjectData objData, GameObject obj, string goName) {
    }

    /// <summary>
    /// name must already be a key in enableList, or the lookup throws. The obstacle's tween is
    /// removed before it is pooled.
    /// </summary>
    public void RemoveObstacle(string name, Obstacle obs) {
		GameManager.Instance.RemoveTweenObject(obs.sprite);
        obs.gameObject.SetActive(false);
        // The fallin overload below follows the same order against the fallin dictionaries.
        enableList[name].Remove(obs);
        AddDic(disableList, name, obs);
    }



    public void RemoveObstacle(string name, FallinObstacle obs) {
        GameManager.Instance.RemoveTweenObject(obs.fallinObj.sprite);
		obs.gameObject.SetActive(false);
        enableFallinList[name].Remove(obs);
        AddDic(disableFallinList, name, obs);
    }

    /// <summary>
    /// Prewarms the pool with num inactive obstacles named goName, each initialized at the origin
    /// with the current alpha.
    /// </summary>
    public void EnforceCreateObstacle(int num, GameObject obj, string goName) {
		for (int i = 0; i < num; i++) {
			GameObject go = GameObject.Instantiate(obj) as GameObject;
			go.transform.parent = transform;
			go.name = goName;			
			Obstacle obs = go.GetComponent<Obstacle>();
			obs.Init(this, Vector3.zero, currentAlpha);
			obs.gameObject.SetActive(false);
            AddDic(disableList, goName, obs);
		}
    }

    /// <summary>
    /// Same prewarming for falling obstacles. The manager is set and the collider is enabled before
    /// Init runs on the inactive object.
    /// </summary>
    public void EnforceCreateFallinObstacle(int num, GameObject obj, string goName) {
		for (int i = 0; i < num; i++) {
			GameObject go = GameObject.Instantiate(obj) as GameObject;
			go.transform.parent = transform;
			go.name = goName;			
			FallinObstacle obs = go.GetComponent<FallinObstacle>();
            obs.manager = this;
            if (obs.fallinObj.GetComponent<Collider>() != null) {
                obs.fallinObj.GetComponent<Collider>().enabled = true;
            }
			obs.gameObject.SetActive(false);
            obs.Init();
            AddDic(disableFallinList, goName, obs);
		}
    }

    /// <summary>
    /// Reuses the oldest pooled obstacle for goName (index 0) or instantiates obj. The entry's x
    /// becomes local x and its y becomes local z.
    /// </summary>
    private void CreateObstacle(LevelObjectData objData, GameObject obj, string goName) {
        Obstacle obs = null;
        if (disableList.ContainsKey(goName) && disableList[goName].Count > 0) {
            obs = disableList[goName][0];
            disableList[goName].RemoveAt(0);
        }

        if (obs == null) {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            go.transform.parent = transform;
            go.name = goName;
            obs = go.GetComponent<Obstacle>();
        }
        obs.Init(this, new Vector3(objData.x, 0, objData.y), currentAlpha);

		AddDic(enableList, goName, obs);
    }

    /// <summary>
    /// Unlike CreateObstacle, this method activates the object, resets its position and rotation,
    /// and sets the alpha on both sprites before Init. A reused object therefore starts unrotated
    /// and visible.
    /// </summary>
    private void CreateFallinObstacle(LevelObjectData objData, GameObject obj, string goName) {
        FallinObstacle obs = null;
        if (disableFallinList.ContainsKey(goName) && disableFallinList[goName].Count > 0) {
            obs = disableFallinList[goName][0];
            disableFallinList[goName].RemoveAt(0);
        }

        if (obs == null) {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            go.transform.parent = transform;
            go.name = goName;
            obs = go.GetComponent<FallinObstacle>();
            obs.manager = this;
        }

        if (obs.fallinObj.GetComponent<Collider>() != null) {
            obs.fallinObj.GetComponent<Collider>().enabled = true;
        }
        obs.gameObject.SetActive(true);
        obs.transform.localPosition = new Vector3(objData.x, 0, objData.y);
        obs.transform.localEulerAngles = Vector3.zero;

		Color imgColor = obs.fallinObj.sprite.color;
		obs.fallinObj.sprite.color = new Color(imgColor.r, imgColor.g, imgColor.b, currentAlpha);
		imgColor = obs.crackObj.color;
		obs.crackObj.color = new Color(imgColor.r, imgColor.g, imgColor.b, currentAlpha);
        
        obs.Init();

		AddDic(enableFallinList, goName, obs); 
    }

    /// <summary>
    /// Only the names listed here are built as falling obstacles; every other name becomes a plain
    /// Obstacle.
    /// </summary>
    public void CreateDataObject(LevelObjectData objData, GameObject obj, string goName) {
        switch(goName) {
            case "obstacle_adboard":
            case "obstacle_fire_adboard":
            case "obstacle_fall_drum" :
            case "obstacle_fall_fire_drum":
            case "obstacle_signal1":
            case "obstacle_signal2":
            case "obstacle_signal3":
            case "obstacle_fire_signal1":
            case "obstacle_fire_signal2":
            case "obstacle_fire_signal3":
                CreateFallinObstacle(objData, obj, goName);
            break;            
            default:
                CreateObstacle(objData, obj, goName);
            break;
        }
    }


    public void CreateListObject(List<LevelObjectData> list, GameObject obj, string goName){
    }

    /// <summary>
    /// Converts entries in place and returns the same list. removeList is never filled, so nothing
    /// is removed.
    /// </summary>
    public List<LevelObjectData> sortPosition(List<LevelObjectData> sortList, string objName)
    {
        if(sortList == null) return null;
        List<LevelObjectData> removeList = new List<LevelObjectData>();
       

        foreach(LevelObjectData  data in sortList)
        {
	        // With levelSizeRate 0.1 and roadWidth 10, an x of 50 gives 50 × 0.1 − 5 = 0, the road
	        // centre.
	        data.x = (data.x * GameManager.Instance.levelSizeRate - GameManager.Instance.roadWidth / 2);// editor x is 100 range. world pos x is -5 1f;
	        // With the same numbers, a y of 20 gives 20 × 0.1 × 10 / 2 = 10.
	        data.y = data.y * GameManager.Instance.levelSizeRate * GameManager.Instance.roadWidth / 2;
	        data.objName = objName;
            if(data.y > maxAway) {maxAway = data.y;}
		}

        foreach(LevelObjectData  data in removeList)
        {
            sortList.Remove(data);
        }

		return sortList;				
    }

    /// <summary>
    /// Builds new entries, leaving the input list unchanged. Each y is offset by distance, so one
    /// pattern can be placed further along the road.
    /// </summary>
    public List<LevelObjectData> CalculatePosition(float distance, List<LevelObjectData> list, string objName)
    {
        if(list == null) return null;
        List<LevelObjectData> tmpList = new List<LevelObjectData>();

        for (int i = 0; i < list.Count; i++) {
			// The roll is 0 to 99. An entry with a positive rate r is kept when roll ≤ r, so a
			// rate of 30 keeps it 31 times in 100; a rate of 0 or less always keeps it.
			int rate = UnityEngine.Random.Range(0, 100);
            if(list[i].rate > 0 && list[i].rate < rate) {
                continue;
            }   

	        LevelObjectData data = new LevelObjectData();
	        data.x = (list[i].x * GameManager.Instance.levelSizeRate - GameManager.Instance.roadWidth / 2);// editor x is 100 range. world pos x is -5 1f;
	        data.y = distance + (list[i].y * GameManager.Instance.levelSizeRate); 
	        data.objName = objName;
            // In panic mode each zombie entry gains panicZombieCount jittered copies. Only their x
            // is clamped to ±4.8; y is not clamped.
            if (objName.Contains("zombie") && GameManager.Instance.currentMode == GameMode.PANIC) {
                for (int j = 0; j < panicZombieCount; j++) {
                    LevelObjectData zombie = new LevelObjectData();
                    zombie.x = data.x + UnityEngine.Random.Range(-panicZombiePosLimit, panicZombiePosLimit);                                    
                    zombie.y = data.y + UnityEngine.Random.Range(-panicZombiePosLimit, panicZombiePosLimit);
                    if(zombie.x < -4.8f) {zombie.x = -4.8f;}
                    if(zombie.x >  4.8f) {zombie.x = 4.8f;}
                    zombie.objName = objName;
                    tmpList.Add(zombie);
                }
            }
            tmpList.Add(data);
        }
		return tmpList; 
    }

   /// <summary>
   /// Converts in place like sortPosition, then picks a prefab index by walking the cumulative
   /// rates.
   /// </summary>
   public List<LevelObjectData> sortPositionRandom(List<LevelObjectData> sortList, GameObject[] objects, List<int> rate)
   {       
        if(sortList == null) return null;

        foreach(LevelObjectData data in sortList)
        {
	        data.x = (data.x * GameManager.Instance.levelSizeRate - GameManager.Instance.roadWidth / 2);// editor x is 100 range. world pos x is -5 1f;
	        data.y = data.y * GameManager.Instance.levelSizeRate * GameManager.Instance.roadWidth / 2;

            // percent is 1 to 99. With rates [30, 50, 20] and percent 45, the total 30 is too
            // small and 80 is enough, so objName becomes "1". If the rates sum below percent,
            // objName is left unchanged.
            int percent = UnityEngine.Random.Range(1, 100);
            int tmpPercent = 0;
            for(int i = 0; i < rate.Count; i ++)
            {
                tmpPercent += rate[i];
                if(percent <= tmpPercent)
                {
                    data.objName = i.ToString();
                    break;
                }
            }
            if(data.y > maxAway) {maxAway = data.y;}
        }
        return sortList;                    
   }

   /// <summary>
   /// Converts coordinates in place with fixed offsets, so calling it twice on one array converts
   /// the entries twice. It then sorts the array itself by ascending y and copies it into an
   /// ArrayList.
   /// </summary>
   public ArrayList BubbleSorting(LevelObjectData[] datas)
   {
       GameManager.DebugLog("BubbleSorting!!   "+ datas + "//"+ datas.Length);
       ArrayList list = new ArrayList();
       LevelObjectData tmp;
      
       for (int j = 0; j < datas.Length; j++)
       {
           // For example, an x of 40 with levelSizeRate 0.1 gives 4 − 4 = 0.
           datas[j].x = (datas[j].x  * GameManager.Instance.levelSizeRate - 4f);// editor x is 100 range. world pos x is -5 1f;
	       datas[j].y = datas[j].y * GameManager.Instance.levelSizeRate * 10;
           GameManager.DebugLog(datas[j].x+"//"+datas[j].y);
       }

       // Runs Length passes of adjacent swaps, enough to place every element; equal y values keep
       // their order.
       for (int j = 0; j < datas.Length; j++)
       {

           for (int i = 0; i < datas.Length - 1; i++)
           {
               if (datas[i].y > datas[i + 1].y)
               {
                   tmp = datas[i + 1];
                   datas[i + 1] = datas[i];
                   datas[i] = tmp;
               }
           }
       }
       for (int j = 0; j < datas.Length; j++)
       {
           list.Add(datas[j]);
       }

       return list;
   }
}
