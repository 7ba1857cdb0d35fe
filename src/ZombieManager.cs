/*
 * Turns a level's zombie data into spawn entries and spawned objects. CalculatePos and
 * GetObjectList walk the fifteen typed lists of the level's zombie block, skip the null ones and
 * join the rest into one new list. CalculatePos also passes each list through CalculatePosition
 * with a distance and a fixed object name. CreateObject then maps an entry's objName to the
 * matching prefab field and hands both to CreateDataObject. In daily mode it spawns a coin item
 * for every entry instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ZombieManager.
/// Zombie Manager
/// </summary>

public class ZombieManager : ObjectManager {
	
	// prefabs
	public GameObject coinItemObject;
	
	/// <summary>
	/// There is one prefab per object name. CreateObject picks the field that matches an entry's
	/// objName, so for example zombie_half uses half and zombie_fire_cop uses fireCop.
	/// </summary>
	public GameObject cop;
	public GameObject fat;
	public GameObject half;
	public GameObject hand;
	public GameObject marilyn;
	public GameObject muscle;
	public GameObject nurse;
	public GameObject runner;
	public GameObject jackson;
	public GameObject fireRunner;
	public GameObject fireCop;
	public GameObject fireMarilyn;
	public GameObject fireJackson;
	public GameObject sumo;
	public GameObject keisha;
	
	private List<LevelObjectData>[] zombieDatas;
	
	private float roadStartPos;
	

    /// <summary>
    /// Builds the entry list for one distance. Each non-null type list goes through
    /// CalculatePosition together with its object name, and the results are appended one type after
    /// another.
    /// </summary>
    public List<LevelObjectData> CalculatePos(float distance, LevelData data)
    {
		List<LevelObjectData> objectList = new List<LevelObjectData>();

        // A level with no zombie block yields an empty list, not null.
        if (data.zombies == null)
        {
            return objectList;
        }

        // The level field names do not always match the object names: ZombieCreep becomes
        // zombie_half and ZombieHandNew becomes zombie_hand. Every name used here must appear as a
        // case in CreateObject, or those entries spawn nothing.
        if (data.zombies.ZombieCop != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieCop, "zombie_cop"));
        }
        if (data.zombies.ZombieCreep != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieCreep, "zombie_half"));
        }
        if (data.zombies.ZombieFat != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieFat, "zombie_fat"));
        }

        if (data.zombies.ZombieHandNew != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieHandNew, "zombie_hand"));
        }

        if (data.zombies.ZombieMarilyn != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieMarilyn, "zombie_marilyn"));
        }

        if (data.zombies.ZombieMuscle != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieMuscle, "zombie_muscle"));
        }

        if (data.zombies.ZombieNurse != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieNurse, "zombie_nurse"));
        }

        if (data.zombies.ZombieRunner != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieRunner, "zombie_runner"));
        }

        if (data.zombies.ZombieJackson != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieJackson, "zombie_jackson"));
        }





        // The four fire types are appended after the nine ordinary types, and sumo and keisha come
        // last, so the result is grouped by type in this order.
        if (data.zombies.ZombieFireRunner != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieFireRunner, "zombie_fire_runner"));
        }

        if (data.zombies.ZombieFireCop != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieFireCop, "zombie_fire_cop"));
        }

        if (data.zombies.ZombieFireMarilyn != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieFireMarilyn, "zombie_fire_marilyn"));
        }

        if (data.zombies.ZombieFireJackson != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieFireJackson, "zombie_fire_jackson"));
        }



        if (data.zombies.ZombieSumo != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieSumo, "zombie_sumo"));
        }

        if (data.zombies.ZombieKeisha != null)
        {
            objectList.AddRange(CalculatePosition(distance, data.zombies.ZombieKeisha, "zombie_keisha"));
        }


        return objectList;
    }

    /// <summary>
    /// Returns the stored entries of every zombie type, without a distance or an object name,
    /// guarded against null the same way as CalculatePos.
    /// </summary>
    public List<LevelObjectData> GetObjectList(LevelData data)
    {
		List<LevelObjectData> objectList = new List<LevelObjectData>();

        // As in CalculatePos, a missing zombie block yields an empty list.
        if (data.zombies == null)
        {
            return objectList;
        }

        if (data.zombies.ZombieCop != null)
        {
            objectList.AddRange(data.zombies.ZombieCop);
        }
        if (data.zombies.ZombieCreep != null)
        {
            objectList.AddRange(data.zombies.ZombieCreep);
        }
        if (data.zombies.ZombieFat != null)
        {
            objectList.AddRange(data.zombies.ZombieFat);
        }
        if (data.zombies.ZombieHandNew != null)
        {
            objectList.AddRange(data.zombies.ZombieHandNew);
        }
        if (data.zombies.ZombieMarilyn != null)
        {
            objectList.AddRange(data.zombies.ZombieMarilyn);
        }
        if (data.zombies.ZombieMuscle != null)
        {
            objectList.AddRange(data.zombies.ZombieMuscle);
        }
        if (data.zombies.ZombieNurse != null)
        {
            objectList.AddRange(data.zombies.ZombieNurse);
        }
        if (data.zombies.ZombieRunner != null)
        {
            objectList.AddRange(data.zombies.ZombieRunner);
        }
        if (data.zombies.ZombieJackson != null)
        {
            objectList.AddRange(data.zombies.ZombieJackson);
        }




        // Here the fire types are appended as cop, jackson, marilyn, runner, which differs from
        // the order in CalculatePos. The two lists therefore do not line up index by index.
        if (data.zombies.ZombieFireCop != null)
        {
            objectList.AddRange(data.zombies.ZombieFireCop);
        }

        if (data.zombies.ZombieFireJackson != null)
        {
            objectList.AddRange(data.zombies.ZombieFireJackson);
        }
        if (data.zombies.ZombieFireMarilyn != null)
        {
            objectList.AddRange(data.zombies.ZombieFireMarilyn);
        }
        if (data.zombies.ZombieFireRunner != null)
        {
            objectList.AddRange(data.zombies.ZombieFireRunner);
        }



        if (data.zombies.ZombieSumo != null)
        {
            objectList.AddRange(data.zombies.ZombieSumo);
        }
        if (data.zombies.ZombieKeisha != null)
        {
            objectList.AddRange(data.zombies.ZombieKeisha);
        }


        return objectList;
    }
	
	/// <summary>
	/// Spawns one level entry by choosing the prefab from its objName and passing the entry, the
	/// prefab and the name to CreateDataObject.
	/// </summary>
	public override void CreateObject(LevelObjectData data) {
        // In daily mode every entry, whatever its zombie type, becomes a coin item built from that
        // entry's data, and the name switch is skipped.
        if (GameManager.Instance.currentMode == GameMode.DAILY)
        {
            CreateDataObject(data, coinItemObject, "item_coin");
            return;
        }

        // An objName that matches no case falls through the switch, and nothing is created for
        // that entry.
        switch (data.objName) {
        case "zombie_cop":
            CreateDataObject(data, cop, data.objName);
            break;
		case "zombie_fat":
                GameManager.DebugLog(" CreateObject   ObjectName.z_fat " + data + "//" + fat);

                CreateDataObject(data, fat, data.objName);
			break;
		case "zombie_half":
			CreateDataObject(data, half, data.objName);
			break;
		case "zombie_hand":
			CreateDataObject(data, hand, data.objName);
			break;
		case "zombie_marilyn":
			CreateDataObject(data, marilyn, data.objName);
			break;
		case "zombie_muscle":
			CreateDataObject(data, muscle, data.objName);
			break;
		case "zombie_nurse":
			CreateDataObject(data, nurse, data.objName);
			break;
		case "zombie_runner":
			CreateDataObject(data, runner, data.objName);
			break;
		case "zombie_jackson":
			CreateDataObject(data, jackson, data.objName);
			break;



		// The fire variants use their own prefabs and keep the same objName that CalculatePos
		// assigned.
		case "zombie_fire_runner":
			CreateDataObject(data, fireRunner, data.objName);
			break;
		case "zombie_fire_marilyn":
			CreateDataObject(data, fireMarilyn, data.objName);
			break;
		case "zombie_fire_cop":
			CreateDataObject(data, fireCop, data.objName);
			break;
		case "zombie_fire_jackson":
			CreateDataObject(data, fireJackson, data.objName);
			break;


		// Sumo and keisha are handled last, matching their place at the end of both collectors.
		case "zombie_sumo":
			CreateDataObject(data, sumo, data.objName);
			break;
		case "zombie_keisha":
			CreateDataObject(data, keisha, data.objName);
			break;
		}
	}
	
	private void CreateAllObject(LevelZombieData zombieData) {
		CreateListObject(zombieData.ZombieCop, cop, "zombie_cop");
		CreateListObject(zombieData.ZombieFat, fat, "zombie_fat");
		CreateListObject(zombieData.ZombieCreep, half, "zombie_half");
		CreateListObject(zombieData.ZombieHandNew, hand, "zombie_hand");
		CreateListObject(zombieData.ZombieMarilyn, marilyn, "zombie_marilyn");
		CreateListObject(zombieData.ZombieMuscle, muscle, "zombie_muscle");
		CreateListObject(zombieData.ZombieNurse, nurse, "zombie_nurse");
		CreateListObject(zombieData.ZombieRunner, runner, "zombie_runner");
		CreateListObject(zombieData.ZombieJackson, jackson, "zombie_jackson");
	}
}
