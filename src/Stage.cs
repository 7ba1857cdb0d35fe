/*
 * StageData wraps a list of StageObjectData, each an index with per-stage int and float lists. The
 * lists have no initializers and stay null until assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class StageData {
	public List<StageObjectData> stage;
}

public class StageObjectData {
	public int index;

	public int way_count;
	public int way_hp;
	public List<int> bg;
	public List<int> night_time;
	public List<int> night_darkness;

	public List<int> item_pos;
	public List<int> item_rate;

	public List<int> spin;
	public List<float> spin_angle;
	public List<float> spin_druing;
	public float add_fuel;
}
