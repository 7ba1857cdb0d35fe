/*
 * Subclasses ObjectManager unchanged, giving its behavior a separate component type.
 */
using UnityEngine;

public class BackBuildingManager : ObjectManager {
}
