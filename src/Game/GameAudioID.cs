/*
 * Audio names are held as string constants, grouped by area of the game. Each value equals its
 * field name except where noted, and some values carry a folder-style prefix such as "bgm/",
 * "contest/" or "voice/". These strings stand apart from the numeric TallenorAudioID enum, and
 * neither can be converted into the other. Because the fields are const, the compiler copies each
 * value into every caller, so a changed value only reaches code that is rebuilt.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Static, so it cannot be instantiated; because its members are constants, they can serve as
    /// switch case labels and attribute arguments.
    /// </summary>
    public static class GameAudioID
    {
        /// <summary>
        /// Button click names carry no folder prefix. Renaming a field leaves its string unchanged,
        /// and editing a string does not rename the field, so the two can drift apart silently.
        /// </summary>
        public const string button_click_01 = "button_click_01";
        public const string button_click_02 = "button_click_02";
        public const string button_click_03 = "button_click_03";
        public const string button_click_04 = "button_click_04";
        public const string button_click_05 = "button_click_05";
        public const string button_click_06 = "button_click_06";
        public const string button_click_07 = "button_click_07";
        public const string button_click_09 = "button_click_09";
        public const string button_click_10 = "button_click_10";
        public const string button_click_11 = "button_click_11";
        public const string button_click_12 = "button_click_12";
        public const string button_click_13 = "button_click_13";
        public const string button_click_14 = "button_click_14";
        public const string button_click_15 = "button_click_15";
        public const string button_click_16 = "button_click_16";
        public const string button_click_17 = "button_click_17";
        public const string button_click_18 = "button_click_18";
        public const string button_click_19 = "button_click_19";
        public const string button_click_20 = "button_click_20";
        public const string button_click_21 = "button_click_21";


        /// <summary>
        /// These contest names have no "contest/" prefix, unlike the large contest group further
        /// down, so the two groups are not interchangeable; contest_07_handclap and
        /// contest_13_handclap are different strings.
        /// </summary>
        public const string contest_07_handclap = "contest_07_handclap";
        public const string contest_08_applauded = "contest_08_applauded";
        public const string contest_10_ding = "contest_10_ding";
        public const string contest_11_click = "contest_11_click";
        public const string contest_13_handclap = "contest_13_handclap";
        public const string contest_18_intro_crowd_cheering = "contest_18_intro_crowd_cheering";

        /// <summary>
        /// Hair_02_water starts with a capital H while its neighbours are lower case, so a
        /// case-sensitive comparison, which is the default for C# string equality and dictionary
        /// keys, must use this exact casing.
        /// </summary>
        public const string Hair_02_water = "Hair_02_water";
        public const string hospital_01_syringes = "hospital_01_syringes";
        public const string hospital_02_thermometer = "hospital_02_thermometer";
        public const string hospital_03_move = "hospital_03_move";
        public const string hospital_04_heart = "hospital_04_heart";
        public const string hospital_05_spray = "hospital_05_spray";
        public const string hospital_06_xray = "hospital_06_xray";
        public const string hospital_07_alarm = "hospital_07_alarm";
        public const string hospital_13_bone = "hospital_13_bone";
        public const string hospital_14_bone = "hospital_14_bone";
        public const string hospital_15_bone = "hospital_15_bone";
        public const string hospital_16_icebag = "hospital_16_icebag";

        /// <summary>
        /// Nail names are bare, with no prefix.
        /// </summary>
        public const string nail_01 = "nail_01";
        public const string nail_02 = "nail_02";

        /// <summary>
        /// Spa names keep their number in both the field and the value, so renumbering one means
        /// editing both.
        /// </summary>
        public const string spa_01_cleanser = "spa_01_cleanser";
        public const string spa_03_acne = "spa_03_acne";
        public const string spa_04_cottonswabs = "spa_04_cottonswabs";
        public const string spa_05_nosepaste_up = "spa_05_nosepaste_up";
        public const string spa_06_nosepaste_down = "spa_06_nosepaste_down";
        public const string spa_08_eyebags = "spa_08_eyebags";
        public const string spa_09_concealer = "spa_09_concealer";
        public const string spa_10_perfume = "spa_10_perfume";
        public const string spa_11_cucumber = "spa_11_cucumber";

        /// <summary>
        /// Short general-purpose names with no prefix; the two below this one do not match their
        /// field names.
        /// </summary>
        public const string burst = "burst";
        public const string pop = "pop";
        /// <summary>
        /// makeup_effect does not equal its field name: its value is "open_coins", so searching for
        /// the field name's text will not find the string that callers pass.
        /// </summary>
        public const string makeup_effect = "open_coins";
        public const string contest_cards_in = "contest_cards_in";
        public const string score_sequence_01 = "score_sequence_01";
        /// <summary>
        /// agegate_scroll likewise holds a different string, "machinery".
        /// </summary>
        public const string agegate_scroll = "machinery";

        /// <summary>
        /// Background music names all sit under the "bgm/" prefix; the three show tracks differ
        /// only in their final digit, 1 to 3.
        /// </summary>
        public const string bgm_activites_music = "bgm/tallenor_acrobat_activities_music";
        public const string bgm_cover_map_music = "bgm/tallenor_acrobat_map_music";
        public const string bgm_acrobat_show_music_1 = "bgm/tallenor_acrobat_show_music_1";
        public const string bgm_acrobat_show_music_2 = "bgm/tallenor_acrobat_show_music_2";
        public const string bgm_acrobat_show_music_3 = "bgm/tallenor_acrobat_show_music_3";
        public const string bgm_end_of_intro = "bgm/end_of_intro";

        /// <summary>
        /// Every constant from here to camera_picture_fly_up uses the "contest/" prefix;
        /// crowd_ambiance_loop and crowd_ambiance_loop_louder are separate strings, as are the
        /// numbered woosh and tap_mu variants.
        /// </summary>
        public const string cheer_loop_for_exciting_movement = "contest/cheer_loop_for_exciting_movement";
        public const string crowd_ambiance_loop = "contest/crowd_ambiance_loop";
        public const string crowd_ambiance_loop_louder = "contest/crowd_ambiance_loop_louder";
        public const string mark_show = "contest/mark_show";
        public const string successful_tap = "contest/successful_tap";
        public const string intro_woosh_player_01 = "contest/intro_woosh_player_01";
        public const string intro_woosh_player_02 = "contest/intro_woosh_player_02";
        public const string sms_massage_sfx = "contest/sms_massage_sfx";
        public const string player_land = "contest/player_land";
        public const string player_look_phone = "contest/player_look_phone";
        public const string player_pick_up_phone = "contest/player_pick_up_phone";
        public const string player_tap_phone = "contest/player_tap_phone";
        public const string player_sms_sound = "contest/player_sms_sound";
        public const string player_narration_yeah = "contest/player_narration_yeah";
        public const string crowd_cheering = "contest/crowd_cheering";
        public const string player_stage_steps = "contest/player_stage_steps";
        public const string judge_popup_01 = "contest/judge_popup_01";
        public const string category_popup = "contest/category_popup";
        public const string tap_category = "contest/tap_category";
        public const string choose_steps_tap = "contest/choose_steps_tap";
        public const string tap_go = "contest/tap_go";
        public const string ready_popup = "contest/ready_popup";
        public const string go_popup = "contest/go_popup";
        public const string start_show_crowd_ambiance = "contest/start_show_crowd_ambiance";
        /// <summary>
        /// This is distinct from judge_popup_01 above, since the two values differ only by that
        /// suffix, so each must be chosen deliberately.
        /// </summary>
        public const string judge_popup = "contest/judge_popup";
        public const string judge_press_no = "contest/judge_press_no";
        public const string contenders_popup = "contest/contenders_popup";
        public const string reward_stamp = "contest/reward_stamp";
        public const string move_failed = "contest/move_failed";
        public const string judge_reaction_01 = "contest/judge_reaction_01";
        public const string judge_reaction_female_02 = "contest/judge_reaction_female_02";
        public const string judge_reaction_male_02 = "contest/judge_reaction_male_02";
        public const string woosh_01 = "contest/woosh_01";
        public const string woosh_02 = "contest/woosh_02";
        public const string woosh_03 = "contest/woosh_03";
        public const string woosh_04 = "contest/woosh_04";
        public const string npc_dustylist_pose = "contest/npc_dustylist_pose";
        public const string npc_floormanager_01 = "contest/npc_floormanager_01";
        public const string npc_floormanager_02 = "contest/npc_floormanager_02";
        public const string npc_floormanager_03 = "contest/npc_floormanager_03";
        public const string tap_mu_01 = "contest/tap_mu_01";
        public const string tap_mu_02 = "contest/tap_mu_02";
        public const string tap_mu_03 = "contest/tap_mu_03";
        public const string camera_flash = "contest/camera_flash";
        public const string camera_picture_fly_up = "contest/camera_picture_fly_up";

        /// <summary>
        /// NPC voice lines use the "voice/" prefix.
        /// </summary>
        public const string photo_npc_01 = "voice/photo_npc_01";
        public const string photo_npc_02 = "voice/photo_npc_02";
        public const string photo_npc_03 = "voice/photo_npc_03";

        /// <summary>
        /// gesture_miss has no prefix, like the button, nail and spa names above.
        /// </summary>
        public const string gesture_miss = "gesture_miss";
    }
}
