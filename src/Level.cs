/*
 * Describes one level as a width and height plus per-kind lists of placed objects. LevelData
 * splits them into zombies and hurdles, each a class with one List<LevelObjectData> field per
 * kind: 15 zombie kinds and 29 hurdle kinds. Every list entry carries its own name, id, position,
 * size and angle. No field has an initializer, so a kind absent from the source stays a null list
 * rather than an empty one.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class LevelData {
    public int height;
    public int width;

    /// <summary>
    /// Null unless assigned, like every list field in the two classes below.
    /// </summary>
    public LevelZombieData zombies;
    public LevelHurdleData hurdles;
}

public class LevelZombieData {
    public List<LevelObjectData> ZombieHandNew          ;
    public List<LevelObjectData> ZombieFat              ;
    public List<LevelObjectData> ZombieRunner           ;
    public List<LevelObjectData> ZombieNurse            ;
    public List<LevelObjectData> ZombieCop              ;
    public List<LevelObjectData> ZombieCreep            ;
    public List<LevelObjectData> ZombieMarilyn          ;
	public List<LevelObjectData> ZombieMuscle           ;
	public List<LevelObjectData> ZombieJackson          ;
	public List<LevelObjectData> ZombieFireRunner       ;
	public List<LevelObjectData> ZombieFireCop          ;
	public List<LevelObjectData> ZombieFireMarilyn      ;
	public List<LevelObjectData> ZombieFireJackson      ;
	public List<LevelObjectData> ZombieSumo;
	public List<LevelObjectData> ZombieKeisha;
}

public class LevelHurdleData {
    public List<LevelObjectData> Barricade              ;
    public List<LevelObjectData> LowerBarricade         ;
    public List<LevelObjectData> Drum01                 ;
    public List<LevelObjectData> Drum02                 ;
    public List<LevelObjectData> pyramid                ;
    public List<LevelObjectData> Car01                  ;
    public List<LevelObjectData> Car02                  ;
    public List<LevelObjectData> Car03                  ;
    public List<LevelObjectData> Ambulance              ;
    public List<LevelObjectData> Adboard                ;
    public List<LevelObjectData> Hollow                 ;
    public List<LevelObjectData> Arrow                  ;
    public List<LevelObjectData> Spike                  ;
    public List<LevelObjectData> Way                    ;
    public List<LevelObjectData> Item                   ;
    public List<LevelObjectData> StartFinish            ;
    public List<LevelObjectData> Signal1                ;
    public List<LevelObjectData> Signal2                ;
    public List<LevelObjectData> Signal3                ;
    public List<LevelObjectData> FireCar1               ;
    public List<LevelObjectData> FireCar2               ;
    public List<LevelObjectData> FireCar3               ;
    public List<LevelObjectData> FireAmbulance          ;
    public List<LevelObjectData> FireAdboard            ;
    public List<LevelObjectData> FireSignal1            ;
    public List<LevelObjectData> FireSignal2            ;
    public List<LevelObjectData> FireSignal3            ;
    public List<LevelObjectData> FallDrum               ;
    public List<LevelObjectData> FallFireDrum           ;
}

public class LevelObjectData {
    /// <summary>
    /// Each entry carries its own name, so the list it sits in and the objName it holds are
    /// separate pieces of data that nothing here keeps in agreement.
    /// </summary>
    public string objName;
    public int id;
    /// <summary>
    /// Position, size and angle are floats with no units or ranges enforced in this type.
    /// </summary>
    public float x;
    public float y;
    public float width;
    public float height;
    public float angle;
    public float increaseTime;

    /// <summary>
    /// These three ints default to 0, so an entry that omits them reads as 0 rather than as
    /// missing.
    /// </summary>
    public int tutorial_index;
    public int tutorial_mission;
    public int rate;

}
