/*
 * Randomly thins out this object's child boards when it wakes: one of five patterns lists the
 * child indices to remove, and each listed child is destroyed, so zero, one or two boards go.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;

public class AdBoardManager : MonoBehaviour {

	void Awake () {
        List<int> removeIndex = new List<int>();
        // Range with ints excludes the max value, so removePattern is 0 to 4 with equal odds. Case 0
        // keeps all boards.
        int removePattern = Random.Range(0, 5);
        switch (removePattern)
        {
            case 0:
                break;
            case 1:
                removeIndex.Add(0);
                removeIndex.Add(2);
                break;
            case 2:
                removeIndex.Add(1);
                removeIndex.Add(2);
                break;
            case 3:
                removeIndex.Add(2);
                break;
            case 4:
                removeIndex.Add(0);
                removeIndex.Add(1);
                break;
        }
        // Destroy only takes effect at the end of the frame, so children destroyed earlier in this
        // loop stay in the hierarchy and later indices still point at the same children.
        for (int i = 0; i < removeIndex.Count; i++)
        {
            Destroy(transform.GetChild(removeIndex[i]).gameObject);
        }
	}
}
