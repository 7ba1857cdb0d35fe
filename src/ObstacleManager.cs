/*
 * Turns level hurdle data into obstacle and item objects by matching name strings to prefabs.
 * CalculatePos walks up to twenty-seven hurdle lists on LevelData.hurdles. It passes each list,
 * with the distance and a fixed name, to the inherited CalculatePosition and joins the results in
 * a fixed order. GetObjectList gathers thirteen of those lists as they are. CreateObject takes one
 * LevelObjectData and, by its objName, hands the matching prefab to the inherited
 * CreateDataObject. Each name passed in CalculatePos matches a case label in CreateObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleManager : ObjectManager {
    /// <summary>
    /// Prefab used for every entry in DAILY mode, whatever name the data carries.
    /// </summary>
    public GameObject coinItemObject;

    /// <summary>
    /// Prefabs for the plain obstacles; each one is picked by exactly one name in CreateObject.
    /// </summary>
    public GameObject barricadeObject;
	public GameObject barricadeLowerObject;
    public GameObject drumObject1;
    public GameObject drumObject2;
	public GameObject cornObject;
    public GameObject carObject1;
	public GameObject carObject2;
	public GameObject carObject3;
    public GameObject adboardObject;
    public GameObject ambObject;
    public GameObject hollowObject;
    public GameObject arrowObject;
    public GameObject spikeObject;
    public GameObject signalObject1;
	public GameObject signalObject2;
	public GameObject signalObject3;
    /// <summary>
    /// itemCoinObject serves entries named item_coin outside DAILY mode, while coinItemObject
    /// serves DAILY mode. CalculatePos adds items only under the name item_booster.
    /// </summary>
    public GameObject itemHpObject;
    public GameObject itemBoosterObject;
    public GameObject itemCoinObject;

	/// <summary>
	/// Burning variants of the adboard, cars, ambulance and signals, each named with the prefix
	/// obstacle_fire_.
	/// </summary>
	public GameObject fireAdboard;
	public GameObject fireCar1;
	public GameObject fireCar2;
	public GameObject fireCar3;
	public GameObject fireAmbulance;
	public GameObject fireSignal1;
	public GameObject fireSignal2;
	public GameObject fireSignal3;
	/// <summary>
	/// Falling drum prefabs, named obstacle_fall_drum and obstacle_fall_fire_drum.
	/// </summary>
	public GameObject fallDrum;
	public GameObject fallFireDrum;

	List<LevelObjectData>[] hurdleDatas;

	float roadStartPos;

	/// <summary>
	/// Only calls ObjectManager's Init.
	/// </summary>
	public override void Init ()
	{
		base.Init ();
	}
	/// <summary>
	/// Builds the placed entries for one level. A null hurdles block gives an empty list, and each
	/// null category is skipped, so a level may list only the hurdles it uses. Categories appear in
	/// the output in the order of the if chain, barricades first and falling drums last.
	/// </summary>
	public List<LevelObjectData> CalculatePos(float distance, LevelData data) {
		List<LevelObjectData> outputList = new List<LevelObjectData> ();
		if (data.hurdles == null)
			return outputList;
		// Each block follows the same pattern: skip a null list, otherwise append
		// CalculatePosition's result for that list under its name.
		if(data.hurdles.Barricade != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Barricade, "obstacle_barricade"));
		}
		if(data.hurdles.LowerBarricade != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.LowerBarricade, "obstacle_barricade_lower"));
		}
		if(data.hurdles.Car01 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Car01, "obstacle_crash_car1"));
		}
		if(data.hurdles.Car02 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Car02, "obstacle_crash_car2"));
		}
		if(data.hurdles.Car03 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Car03, "obstacle_crash_car3"));
		}
		if(data.hurdles.Drum01 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Drum01, "obstacle_drum1"));
		}
		if(data.hurdles.Drum02 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Drum02, "obstacle_drum2"));
		}
		// The pyramid list is placed under the name obstacle_corn, and CreateObject maps that name
		// to cornObject.
		if(data.hurdles.pyramid != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.pyramid, "obstacle_corn"));
		}
		if(data.hurdles.Adboard != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Adboard, "obstacle_adboard"));
		}
		// Signals are placed here but are not read by GetObjectList or CreateAllObject.
		if(data.hurdles.Signal1 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Signal1, "obstacle_signal1"));
		}
		if(data.hurdles.Signal2 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Signal2, "obstacle_signal2"));
		}
		if(data.hurdles.Signal3 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Signal3, "obstacle_signal3"));
		}
		if(data.hurdles.Ambulance != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Ambulance, "obstacle_ambulance"));
		}
		if(data.hurdles.Hollow != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Hollow, "obstacle_hollow"));
		}
		if(data.hurdles.Arrow != null) {
			// This name has no obstacle_ prefix; CreateObject's arrow case matches it exactly.
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Arrow, "arrow"));
		}
		if(data.hurdles.Spike != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Spike, "obstacle_spike"));
		}
		// The Item list is always named item_booster here, so those entries use itemBoosterObject.
		if(data.hurdles.Item != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.Item, "item_booster"));
		}
		if(data.hurdles.FireAdboard != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireAdboard, "obstacle_fire_adboard"));
		}
		if(data.hurdles.FireAmbulance != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireAmbulance, "obstacle_fire_ambulance"));
		}
		if(data.hurdles.FireCar1 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireCar1, "obstacle_fire_car1"));
		}
		if(data.hurdles.FireCar2 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireCar2, "obstacle_fire_car2"));
		}
		if(data.hurdles.FireCar3 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireCar3, "obstacle_fire_car3"));
		}
		if(data.hurdles.FireSignal1 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireSignal1, "obstacle_fire_signal1"));
		}
		if(data.hurdles.FireSignal2 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireSignal2, "obstacle_fire_signal2"));
		}
		if(data.hurdles.FireSignal3 != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FireSignal3, "obstacle_fire_signal3"));
		}
		if(data.hurdles.FallDrum != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FallDrum, "obstacle_fall_drum"));
		}
		if(data.hurdles.FallFireDrum != null) {
			outputList.AddRange (CalculatePosition (distance, data.hurdles.FallFireDrum, "obstacle_fall_fire_drum"));
		}
		return outputList;
	}
	/// <summary>
	/// Collects the raw entries of thirteen categories, from Barricade to Spike, without the
	/// distance step. The Signal, Item, fire and falling lists are not read.
	/// </summary>
	public List<LevelObjectData> GetObjectList(LevelData data) {
		List<LevelObjectData> outputList = new List<LevelObjectData> ();
		// Same null rule as CalculatePos: with no hurdles block the list comes back empty.
		if (data.hurdles == null)
			return outputList;
		if(data.hurdles.Barricade != null) {
			outputList.AddRange (data.hurdles.Barricade);
		}
		if(data.hurdles.LowerBarricade != null) {
			outputList.AddRange (data.hurdles.LowerBarricade);
		}
		if(data.hurdles.Car01 != null) {
			outputList.AddRange (data.hurdles.Car01);
		}
		if(data.hurdles.Car02 != null) {
			outputList.AddRange (data.hurdles.Car02);
		}
		if(data.hurdles.Car03 != null) {
			outputList.AddRange (data.hurdles.Car03);
		}
		if(data.hurdles.Drum01 != null) {
			outputList.AddRange (data.hurdles.Drum01);
		}
		if(data.hurdles.Drum02 != null) {
			outputList.AddRange (data.hurdles.Drum02);
		}
		if(data.hurdles.pyramid != null) {
			outputList.AddRange (data.hurdles.pyramid);
		}
		if(data.hurdles.Adboard != null) {
			outputList.AddRange (data.hurdles.Adboard);
		}
		if(data.hurdles.Ambulance != null) {
			outputList.AddRange (data.hurdles.Ambulance);
		}
		if(data.hurdles.Hollow != null) {
			outputList.AddRange (data.hurdles.Hollow);
		}
		if(data.hurdles.Arrow != null) {
			outputList.AddRange (data.hurdles.Arrow);
		}
		if(data.hurdles.Spike != null) {
			outputList.AddRange (data.hurdles.Spike);
		}
		return outputList;
	}

	static Dictionary<string, int> dm;
	
    /// <summary>
    /// Picks the prefab for one entry by objName and passes the entry, prefab and name on to
    /// CreateDataObject. The switch has no default, so a name without a case creates nothing.
    /// </summary>
    public override void CreateObject(LevelObjectData data) {
		// 일일 미션용 ㅎ
		if (GameManager.Instance.currentMode == GameMode.DAILY) {
			CreateDataObject (data, coinItemObject, "item_coin");
			return;
		}

        // Matching is exact and case sensitive, as a C# string switch is.
        switch (data.objName) {
            case "obstacle_barricade" :
                CreateDataObject (data, barricadeObject, data.objName);
                break;
			case "obstacle_barricade_lower" :
				CreateDataObject (data, barricadeLowerObject, data.objName);
				break;
			case "obstacle_crash_car1" :
				CreateDataObject (data, carObject1, data.objName);
				break;
			case "obstacle_crash_car2" :
				CreateDataObject (data, carObject2, data.objName);
				break;
			case "obstacle_crash_car3" :
				CreateDataObject (data, carObject3, data.objName);
				break;
            case "obstacle_drum1" :
                CreateDataObject (data, drumObject1, data.objName);
                break;
            case "obstacle_drum2" :
                CreateDataObject (data, drumObject2, data.objName);
                break;
			case "obstacle_corn" :
				CreateDataObject (data, cornObject, data.objName);
				break;
            case "obstacle_adboard" :
                CreateDataObject (data, adboardObject, data.objName);
                break;
			case "obstacle_signal1" :
				CreateDataObject (data, signalObject1, data.objName);
				break;
			case "obstacle_signal2" :
				CreateDataObject (data, signalObject2, data.objName);
				break;
			case "obstacle_signal3" :
				CreateDataObject (data, signalObject3, data.objName);
				break;
            case "obstacle_ambulance" :
                CreateDataObject (data, ambObject, data.objName);
                break;
            case "obstacle_hollow" :
                CreateDataObject (data, hollowObject, data.objName);
                break;
            case "arrow" :
                CreateDataObject (data, arrowObject, data.objName);
                break;
            case "obstacle_spike" :
                CreateDataObject (data, spikeObject, data.objName);
                break;
            // No list builder in this class produces this name, so only data that already carries
            // it reaches this case.
            case "item_hp" :
                CreateDataObject (data, itemHpObject, data.objName);
                break;
            case "item_booster" :
                CreateDataObject (data, itemBoosterObject, data.objName);
                break;
            case "item_coin" :
                CreateDataObject (data, itemCoinObject, data.objName);
                break;

			// Fire names follow the plain names with fire_ inserted after obstacle_.
			case "obstacle_fire_adboard":
				CreateDataObject (data, fireAdboard, data.objName);
				break;
			case "obstacle_fire_car1":
				CreateDataObject (data, fireCar1, data.objName);
				break;
			case "obstacle_fire_car2":
				CreateDataObject (data, fireCar2, data.objName);
				break;
			case "obstacle_fire_car3":
				CreateDataObject (data, fireCar3, data.objName);
				break;
			case "obstacle_fire_ambulance":
				CreateDataObject (data, fireAmbulance, data.objName);
				break;
			case "obstacle_fire_signal1":
				CreateDataObject (data, fireSignal1, data.objName);
				break;
			case "obstacle_fire_signal2":
				CreateDataObject (data, fireSignal2, data.objName);
				break;
			case "obstacle_fire_signal3":
				CreateDataObject (data, fireSignal3, data.objName);
				break;
			// Falling drums use their own names and prefabs, separate from drum1 and drum2.
			case "obstacle_fall_drum":
				CreateDataObject (data, fallDrum, data.objName);
				break;
			case "obstacle_fall_fire_drum":
				CreateDataObject (data, fallFireDrum, data.objName);
				break;
        }
    }

    /// <summary>
    /// Sends thirteen categories, each with its prefab and name, to the inherited CreateListObject
    /// in one pass. The order differs from CalculatePos, with the drums and the corn before the
    /// cars.
    /// </summary>
    private void CreateAllObject(LevelHurdleData hurdleData) {
        CreateListObject (hurdleData.Barricade, barricadeObject, "obstacle_barricade");
		CreateListObject (hurdleData.LowerBarricade, barricadeLowerObject, "obstacle_barricade_lower");
        CreateListObject (hurdleData.Drum01, drumObject1, "obstacle_drum1");
        CreateListObject (hurdleData.Drum02, drumObject2, "obstacle_drum2");
		CreateListObject (hurdleData.pyramid, cornObject, "obstacle_corn");
        CreateListObject (hurdleData.Car01, carObject1, "obstacle_crash_car1");
		CreateListObject (hurdleData.Car02, carObject2, "obstacle_crash_car2");
		CreateListObject (hurdleData.Car03, carObject3, "obstacle_crash_car3");
        CreateListObject (hurdleData.Adboard, adboardObject, "obstacle_adboard");
        CreateListObject (hurdleData.Ambulance, ambObject, "obstacle_ambulance");
        CreateListObject (hurdleData.Hollow, hollowObject, "obstacle_hollow");
        CreateListObject (hurdleData.Arrow, arrowObject, "arrow");
        CreateListObject (hurdleData.Spike, spikeObject, "obstacle_spike");
    }
}
