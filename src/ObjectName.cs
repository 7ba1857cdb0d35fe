/// <summary>
/// String constants naming fences, obstacles, zombies and items, plus three bare category words at
/// the end. Every zombie value starts with "zombie_" and every item value with "item_". Every
/// obstacle value starts with "obstacle_" except the arrow. The category constants are therefore
/// prefixes of their groups, with that one exception.
/// </summary>
public class ObjectName {
	public const string fenceRight				= "fence_r";
	public const string fenceLeft				= "fence_l";

	public const string o_barricade							= "obstacle_barricade";
	public const string o_barricadeLower					= "obstacle_barricade_lower";
	public const string o_drum1							= "obstacle_drum1";
	public const string o_drum2							= "obstacle_drum2";
	public const string o_corn							= "obstacle_corn";
	/// <summary>
	/// The values add "crash", which the identifiers lack, and a search for "car1" alone also finds
	/// "obstacle_fire_car1" below.
	/// </summary>
	public const string o_car1								= "obstacle_crash_car1";
	public const string o_car2								= "obstacle_crash_car2";
	public const string o_car3								= "obstacle_crash_car3";
	public const string o_adboard						= "obstacle_adboard";
	public const string o_ambulance						= "obstacle_ambulance";
	public const string o_hollow							= "obstacle_hollow";
	/// <summary>
	/// Unlike its neighbours, the value has no "obstacle_" prefix, so "arrow".StartsWith(obstacle)
	/// is false.
	/// </summary>
	public const string o_arrow							= "arrow";
	public const string o_spike							= "obstacle_spike";
	public const string o_signal1							= "obstacle_signal1";
	public const string o_signal2							= "obstacle_signal2";
	public const string o_signal3							= "obstacle_signal3";
	public const string o_fire_car1						= "obstacle_fire_car1";
	public const string o_fire_car2						= "obstacle_fire_car2";
	public const string o_fire_car3						= "obstacle_fire_car3";
	public const string o_fire_ambulance				= "obstacle_fire_ambulance";
	public const string o_fire_adboard					= "obstacle_fire_adboard";
	public const string o_fire_signal1					= "obstacle_fire_signal1";
	public const string o_fire_signal2					= "obstacle_fire_signal2";
	public const string o_fire_signal3					= "obstacle_fire_signal3";

	/// <summary>
	/// "obstacle_fall_drum" does not start with "obstacle_drum", so prefix matching keeps the
	/// falling drums apart from the two drums above.
	/// </summary>
	public const string o_fall_drum						= "obstacle_fall_drum";
	public const string o_fall_fire_drum					= "obstacle_fall_fire_drum";
	
	public const string z_cop							= "zombie_cop";
	public const string z_fat								= "zombie_fat";
	public const string z_half							= "zombie_half";
	public const string z_hand							= "zombie_hand";
	public const string z_marilyn							= "zombie_marilyn";
	public const string z_muscle							= "zombie_muscle";
	public const string z_nurse							= "zombie_nurse";
	public const string z_runner							= "zombie_runner";
	public const string z_jackson							= "zombie_jackson";
	public const string z_fire_runner						= "zombie_fire_runner";
	public const string z_fire_cop						= "zombie_fire_cop";
	public const string z_fire_marilyn					= "zombie_fire_marilyn";
	public const string z_fire_jackson					= "zombie_fire_jackson";

	public const string z_sumo							= "zombie_sumo";
	public const string z_keisha							= "zombie_keisha";

	public const string i_hp								= "item_hp";
	public const string i_booster 						= "item_booster";
	public const string i_time								= "item_time";
	public const string i_coin							= "item_coin";

	/// <summary>
	/// Each category word is a prefix of its own group. Neither fence value starts with any of the
	/// three words, so fences fall outside all of them.
	/// </summary>
	public const string obstacle 						= "obstacle";
	public const string zombie							= "zombie";
	public const string item							= "item"; 
}
