/// <summary>
/// Holds string keys as public const fields, grouped by blank lines and shared prefixes. All but
/// three values equal their identifiers: item_name and item_option end with an extra underscore,
/// and kakao_send_key_message holds "kakao_send_message". Being const, each value is copied into
/// every use site at compile time. Two constants may share a value without any compiler error, so a
/// new key needs its spelling checked against the rest.
/// </summary>
public class TextKey {
	public const string infinite_char = "infinite_char";

	/// <summary>
	/// The value written is the whole key; nothing in this class adds a prefix or changes case.
	/// </summary>
	public const string title = "title";
	public const string need_connect_network = "need_connect_network";
	public const string network_fail = "network_fail";
	public const string sever_connect_warning = "sever_connect_warning";

	/// <summary>
	/// Five popup_title_ keys start here, and a sixth, popup_title_total_rank, is declared far
	/// below, so a search by prefix finds more than this block.
	/// </summary>
	public const string popup_title_invite = "popup_title_invite";
	public const string popup_title_ask_key = "popup_title_ask_key";
	public const string popup_title_shop = "popup_title_shop";
	public const string popup_title_challenge = "popup_title_challenge";
	public const string popup_title_start_item = "popup_title_start_item";
	public const string show_check_today = "show_check_today";
	public const string btn_invite_label = "btn_invite_label";
	public const string btn_ask_label = "btn_ask_label";
	public const string warning_no_car = "warning_no_car";
	public const string warning_no_city = "warning_no_city";
	public const string btn_close = "btn_close";
	public const string btn_share = "btn_share";
	public const string result_main = "result_main";
	public const string result_retry = "result_retry";
	public const string result_best = "result_best";
	public const string result_record = "result_record";
	public const string result_coin = "result_coin";
	public const string result_zombie = "result_zombie";
	public const string result_obstacle = "result_obstacle";
	public const string result_combo = "result_combo";
	public const string spin_free = "spin_free";
	public const string spin_use_coin = "spin_use_coin";
	public const string mission_text = "mission_text";

	/// <summary>
	/// Five coin_free_ variants share one prefix; coin_bonus_key and coin_bonus_time further down
	/// form a separate prefix.
	/// </summary>
	public const string coin_free_already_reward = "coin_free_already_reward";
	public const string coin_free_fail = "coin_free_fail";
	public const string coin_free_info = "coin_free_info";
	public const string coin_free_no = "coin_free_no";
	public const string coin_free_reward = "coin_free_reward";
	public const string search_friend_fail = "search_friend_fail";

	public const string item_tutorial = "item_tutorial";
	public const string start_boost_tutorial= "start_boost_tutorial";
	public const string star_tutorial = "star_tutorial";

	public const string version_update = "version_update";

	/// <summary>
	/// Each of these three guest_ keys has a _facebook counterpart declared later among the
	/// facebook keys, such as guest_login and guest_login_facebook, so a change to one of a pair is
	/// found only by searching both places.
	/// </summary>
	public const string guest_login = "guest_login";
	public const string guest_store_fail = "guest_store_fail";
	public const string guest_store_warning = "guest_store_warning";

	public const string push_option ="push_option";
	
	/// <summary>
	/// Short keys; coin here is distinct from the coin_free_ and coin_bonus_ keys, which only share
	/// its spelling as a prefix, and car_key is distinct from buy_car_key.
	/// </summary>
	public const string coin = "coin";
	public const string car_key = "car_key";
	public const string item = "item";
	public const string mission = "mission";
	public const string stage = "stage";
	public const string upgrade = "upgrade";
	public const string max = "max";

	public const string info = "info";
	/// <summary>
	/// Five state_ keys form a closed set here, so a sixth stat needs a new constant.
	/// </summary>
	public const string state_hp = "state_hp";
	public const string state_boost_time = "state_boost_time";
	public const string state_accel = "state_accel";
	public const string state_max_speed = "state_max_speed";
	public const string state_steering = "state_steering";

	public const string popup_preparing = "popup_preparing";
	public const string requir_stage = "requir_stage";
	/// <summary>
	/// The buy_ family splits by target and outcome. buy_car has success, fail, limit, fail_coin,
	/// fail_net and tutorial, while buy_car_key and buy_coin have only success and fail. buy_city's
	/// success key is declared far below as buy_city_success.
	/// </summary>
	public const string buy_car = "buy_car";
	public const string buy_city = "buy_city";
	public const string buy_car_tutorial = "buy_car_tutorial";
	public const string buy_car_success = "buy_car_success";
	public const string buy_car_fail = "buy_car_fail";
	public const string buy_car_limit = "buy_car_limit";
	public const string buy_car_key = "buy_car_key";
	public const string buy_car_key_success = "buy_car_key_success";
	public const string buy_car_key_fail = "buy_car_key_fail";
	public const string buy_car_fail_coin = "buy_car_fail_coin";
	public const string buy_car_fail_net = "buy_car_fail_net";
	public const string buy_coin = "buy_coin";
	public const string buy_coin_success = "buy_coin_success";
	public const string buy_coin_fail = "buy_coin_fail";
	public const string upgrade_fail = "upgrade_fail";
	public const string upgrade_fail_net = "upgrade_fail_net";

	/// <summary>
	/// Items follow the car pattern with success, fail, fail_coin and fail_net, so both kinds have
	/// separate keys for the coin and net failure suffixes.
	/// </summary>
	public const string buy_item = "buy_item";
	public const string buy_item_success = "buy_item_success";
	public const string buy_item_fail = "buy_item_fail";
	public const string buy_item_fail_coin = "buy_item_fail_coin";
	public const string buy_item_fail_net = "buy_item_fail_net";

	/// <summary>
	/// stage_open has four suffixes, and fail_star appears only here, with no car or item
	/// counterpart.
	/// </summary>
	public const string stage_open = "stage_open";
	public const string stage_open_success = "stage_open_success";
	public const string stage_open_fail_net = "stage_open_fail_net";
	public const string stage_open_fail_star = "stage_open_fail_star";
	public const string stage_open_next = "stage_open_next";

	public const string mission_clear_next = "mission_clear_next";
	public const string mission_clear_map = "mission_clear_map";
	public const string mission_clear_garage = "mission_clear_garage";
	public const string play_fail = "play_fail";
	public const string play_pause_restart_fail = "play_pause_restart_fail";

	/// <summary>
	/// Four numbered balloon_menu_ keys run from 1 to 4, with no zero entry.
	/// </summary>
	public const string balloon_menu_1 = "balloon_menu_1";
	public const string balloon_menu_2 = "balloon_menu_2";
	public const string balloon_menu_3 = "balloon_menu_3";
	public const string balloon_menu_4 = "balloon_menu_4";
	public const string quit = "quit";
	public const string game_update = "game_update";

	/// <summary>
	/// The last three keys here are the _facebook variants of the guest_ keys above; they carry
	/// that suffix at the end rather than a facebook_ prefix.
	/// </summary>
	public const string log_out = "log_out";
	public const string facebook_log_in = "facebook_log_in";
	public const string facebook_log_out = "facebook_log_out";
	public const string facebook_first_coin = "facebook_first_coin";
	public const string facebook_login_fail = "facebook_login_fail";
	public const string facebook_posting = "facebook_posting";
	public const string guest_store_warning_facebook = "guest_store_warning_facebook";
	public const string guest_login_facebook = "guest_login_facebook";
	public const string guest_store_fail_facebook = "guest_store_fail_facebook";

	public const string message_send_key = "message_send_key";
	public const string message_ask_key = "message_ask_key";
	public const string message_gift_item = "message_gift_item";
	public const string app_request_title = "app_request_title";
	public const string app_request_message = "app_request_message";
	public const string key_request_title = "key_request_title";
	public const string key_request_message = "key_request_message";
	public const string key_request_no = "key_request_no";
	/// <summary>
	/// send_key_request_message differs from key_request_message only by its send_ prefix, and
	/// key_request_no is separate from key_asked_no further down, so the exact constant matters.
	/// </summary>
	public const string send_key_request_message = "send_key_request_message";

	public const string mission_best_record = "mission_best_record";
	public const string update_stage = "update_stage";
	public const string combo = "combo";
	public const string combo_speedup = "combo_speedup";
	public const string invalid_token = "invalid_token";

	/// <summary>
	/// Six post_ keys, of which only best_record and ranking_up have a _title partner.
	/// </summary>
	public const string post_buy_car = "post_buy_car";
	public const string post_clear_map = "post_clear_map";
	public const string post_send_key = "post_send_key";
	public const string post_open_stage = "post_open_stage";
	public const string post_best_record = "post_best_record";
	public const string post_ranking_up = "post_ranking_up";
	public const string post_best_record_title = "post_best_record_title";
	public const string post_ranking_up_title = "post_ranking_up_title";

	/// <summary>
	/// Three job names each appear three ways, bare, with job_ and with friend_, giving nine keys,
	/// plus job_warning, select_job and job_no.
	/// </summary>
	public const string mechanic = "mechanic";
	public const string job_mechanic = "job_mechanic";
	public const string shooter = "shooter";
	public const string job_shooter = "job_shooter";
	public const string crazy = "crazy";
	public const string job_crazy = "job_crazy";
	public const string job_warning = "job_warning"; 
	public const string select_job = "select_job";
	public const string job_no = "job_no";
	public const string friend_info = "friend_info";
	public const string friend_mechanic = "friend_mechanic";
	public const string friend_shooter = "friend_shooter";
	public const string friend_crazy = "friend_crazy";

	/// <summary>
	/// This and item_option end in an underscore and differ from their identifiers, so used alone
	/// they match only "item_name_" or "item_option_". Anything built on them has to append the
	/// rest of the key.
	/// </summary>
	public const string item_name = "item_name_";	// 아이템 이름
	public const string item_option = "item_option_"; // 아이템 옵션 (된다면 구성요소)
	public const string item_equip = "item_equip";
	public const string item_unequip = "item_unequip";
	public const string item_bundle = "item_bundle";

	/// <summary>
	/// Five color_ keys; no key exists for a colour not listed here.
	/// </summary>
	public const string color_red = "color_red";
	public const string color_blue = "color_blue";
	public const string color_green = "color_green";
	public const string color_white = "color_white";
	public const string color_yellow = "color_yellow";

	public const string rank_text = "rank_text";
	public const string license_last_record = "license_last_record";
	public const string license_best_record = "license_best_record";

	public const string message_nothing = "message_nothing";
	public const string message_warning = "message_warning";
	public const string message_receive_all = "message_receive_all";

	public const string control_info_touch_l = "control_info_touch_l";
	public const string control_info_touch_r = "control_info_touch_r";
	public const string control_info_tilting = "control_info_tilting";
	public const string control_info_warning = "control_info_warning";

	/// <summary>
	/// Fifteen option_ keys; the bare option key near the end and push_option earlier are separate
	/// constants, outside this prefix group.
	/// </summary>
	public const string option_control = "option_control";
	public const string option_control_button = "option_control_button";
	public const string option_control_tilting = "option_control_tilting";
	public const string option_bgm = "option_bgm";
	public const string option_effect = "option_effect";
	public const string option_push = "option_push";
	public const string option_kakao_id = "option_kakao_id";
	public const string option_facebook_id = "option_facebook_id";
	public const string option_game_version = "option_game_version";
	public const string option_ask = "option_ask";
	public const string option_uninstall = "option_uninstall";
	public const string option_logout = "option_logout";
	public const string option_login = "option_login";
	public const string option_language = "option_language";
	public const string option_flag = "option_flag";

	public const string kakao_connect_fail = "kakao_connect_fail";
	public const string kakao_logout = "kakao_logout";
	public const string kakao_game_out = "kakao_game_out";

	public const string spin_use_text = "spin_use_text";
	public const string spin_message = "spin_message"; 
	public const string warning_map_clear = "warning_map_clear";
	public const string warning_stage_clear = "warning_stage_clear";

	public const string kakao_invite_fail_overtime = "kakao_invite_fail_overtime";
	public const string kakao_invite_fail_block = "kakao_invite_fail_block";
	public const string kakao_invite_exceed_limit = "kakao_invite_exceed_limit";
	public const string kakao_invite = "kakao_invite";
	public const string kakao_title = "kakao_title";
	public const string kakao_invite_message = "kakao_invite_message";
	public const string kakao_send_key = "kakao_send_key";
	/// <summary>
	/// This is the one key in the kakao group whose value is not its identifier: it holds
	/// "kakao_send_message", so searching for the identifier's spelling will not find the value.
	/// </summary>
	public const string kakao_send_key_message = "kakao_send_message";
	public const string kakao_invite_warning = "kakao_invite_warning";
	public const string kakao_invite_now = "kakao_invite_now";
	public const string kakao_invite_event = "kakao_invite_event";
	public const string kakao_message_blocked = "kakao_message_blocked";
	public const string kakao_story = "kakao_story";
	public const string kakao_story_fail = "kakao_story_fail";
	public const string kakao_posting_fail = "kakao_posting_fail";
	public const string kakao_story_best_time = "kakao_story_best_time";
	public const string kakao_story_rank_up = "kakao_story_rank_up";
	/// <summary>
	/// Two numbered pairs, sendkey_message1/2 and askkey_message1/2, spelled without the underscore
	/// that kakao_send_key uses; kakao_askkey below closes the set.
	/// </summary>
	public const string kakao_sendkey_message1 = "kakao_sendkey_message1";
	public const string kakao_sendkey_message2 = "kakao_sendkey_message2";
	public const string kakao_askkey_message1 = "kakao_askkey_message1";
	public const string kakao_askkey_message2 = "kakao_askkey_message2";
	public const string kakao_askkey = "kakao_askkey";
	public const string kakao_supported_device = "kakao_supported_device";

	/// <summary>
	/// Push day keys cover days 1, 2, 3, 5, 10, 15 and 30, each in an _1 and an _2 series, for 14
	/// keys; every listed day has both.
	/// </summary>
	public const string push_key = "push_key";
	public const string push_friends = "push_friends";
	public const string push_title = "push_title";
	public const string push_day1_1 = "push_day1_1";
	public const string push_day2_1 = "push_day2_1";
	public const string push_day3_1 = "push_day3_1";
	public const string push_day5_1 = "push_day5_1";
	public const string push_day10_1 = "push_day10_1";
	public const string push_day15_1 = "push_day15_1";
	public const string push_day30_1 = "push_day30_1";
	public const string push_day1_2 = "push_day1_2";
	public const string push_day2_2 = "push_day2_2";
	public const string push_day3_2 = "push_day3_2";
	public const string push_day5_2 = "push_day5_2";
	public const string push_day10_2 = "push_day10_2";
	public const string push_day15_2 = "push_day15_2";
	public const string push_day30_2 = "push_day30_2";

	public const string notice_view_check = "notice_view_check";
	public const string game_clear = "game_clear";
	public const string key_asked_no = "key_asked_no";

	/// <summary>
	/// Three pause_ keys. tutorial_control and popup_tutorial_clear relate to item_tutorial,
	/// start_boost_tutorial and star_tutorial above only by spelling.
	/// </summary>
	public const string pause_continue = "pause_continue";
	public const string pause_garage = "pause_garage";
	public const string pause_retry = "pause_retry";
	public const string tutorial_control = "tutorial_control"; 
	public const string popup_tutorial_clear = "popup_tutorial_clear";

	public const string screen_touch = "screen_touch";

	public const string continue_my_best = "continue_my_best";
	public const string rank_login = "rank_login";
	public const string rank_me = "rank_me";
	public const string friend_title = "friend_title";
	public const string guest_id = "guest_id";
	public const string friend_guest = "friend_guest";
	public const string friend_nothing = "friend_nothing";
	public const string game_best = "game_best";
	public const string game_new_best = "game_new_best";
	public const string best_record_reward = "best_record_reward";
	/// <summary>
	/// The coin_bonus_ keys, followed by buy_key_fail, which is a different constant from
	/// buy_car_key_fail declared above.
	/// </summary>
	public const string coin_bonus_key = "coin_bonus_key";
	public const string coin_bonus_time = "coin_bonus_time";
	public const string buy_key_fail = "buy_key_fail";
    public const string buy_city_success = "buy_city_success";
	public const string challenge_btn_reward = "challenge_btn_reward";
	public const string challenge_btn_cleared = "challenge_btn_cleared";
	public const string challenge_reward_success = "challenge_reward_success";
	public const string popup_friends_invite_text = "popup_friends_invite_text";
	public const string popup_title_total_rank = "popup_title_total_rank";

	public const string popup_select_account = "popup_select_account";
	public const string select_account_btn_phone = "select_account_btn_phone";
	public const string select_account_btn_facebook = "select_account_btn_facebook";

	public const string tip = "tip";
	public const string map_no = "map_no";
	public const string daily_disable = "daily_disable";
	public const string next_game_remain_time = "next_game_remain_time";
	/// <summary>
	/// Six ranking_name_ keys: newyork and tokyo each have distance and kill, while extreme and
	/// panic have one key each.
	/// </summary>
	public const string ranking_name_newyork_distance = "ranking_name_newyork_distance";
	public const string ranking_name_newyork_kill = "ranking_name_newyork_kill";
	public const string ranking_name_tokyo_distance = "ranking_name_tokyo_distance";
	public const string ranking_name_tokyo_kill = "ranking_name_tokyo_kill";
    public const string ranking_name_extreme = "ranking_name_extreme";
    public const string ranking_name_panic = "ranking_name_panic";
	public const string cannot_retry = "cannot_retry";
	public const string cannot_retry_daily = "cannot_retry_daily";
	/// <summary>
	/// shop_title_ and shop_left_tab_ use the same four suffixes, coin, key, car_item and ad_item,
	/// so each tab key has a title key with the same suffix.
	/// </summary>
	public const string shop_title_coin = "shop_title_coin";
	public const string shop_title_key = "shop_title_key";
	public const string shop_title_car_item = "shop_title_car_item";
	public const string shop_title_ad_item = "shop_title_ad_item";

	public const string shop_left_tab_coin = "shop_left_tab_coin";
	public const string shop_left_tab_key = "shop_left_tab_key";
	public const string shop_left_tab_car_item = "shop_left_tab_car_item";
	public const string shop_left_tab_ad_item = "shop_left_tab_ad_item";

	public const string gold_key = "gold_key";
	public const string gold_key_desc = "gold_key_desc";

	/// <summary>
	/// Three car items, light, bumper and wiper, each with a _name and a _desc key, six in all.
	/// </summary>
	public const string car_item_light_name = "car_item_light_name";
	public const string car_item_light_desc = "car_item_light_desc";
	public const string car_item_bumper_name = "car_item_bumper_name";
	public const string car_item_bumper_desc = "car_item_bumper_desc";
	public const string car_item_wiper_name = "car_item_wiper_name";
	public const string car_item_wiper_desc = "car_item_wiper_desc";

	public const string ad_item_desc = "ad_item_desc";

	public const string buy = "buy";
	/// <summary>
	/// Time unit keys are split: day sits here, while minute and hour are further down. infinite
	/// and infinite_char are two different constants.
	/// </summary>
	public const string day = "day";
	public const string infinite = "infinite";

	public const string special_car_warning = "special_car_warning";
	public const string need_ticket = "need_ticket";
	public const string require_tokyo = "require_tokyo";

	public const string daily_bonus_title = "daily_bonus_title";
	public const string daily_bonus_title_complete = "daily_bonus_title_complete";

	public const string baloonTextGarage = "baloonTextGarage";
	public const string baloonTextStage = "baloonTextStage";

	public const string minute = "minute";
	public const string hour = "hour";
	public const string select_save = "select_save";

	/// <summary>
	/// promotion_ad_remain_cool extends promotion_ad_remain, so a prefix search for the shorter key
	/// finds both.
	/// </summary>
	public const string promotion_title = "promotion_title";
	public const string promotion_ad_remain = "promotion_ad_remain";
	public const string promotion_ad_description = "promotion_ad_description";
	public const string promotion_ad_remain_cool = "promotion_ad_remain_cool";
	public const string daily_desc = "daily_desc";
	public const string first_connect_reward = "first_connect_reward";
	public const string option = "option";
	public const string main_menu = "main_menu";
}
