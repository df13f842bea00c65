/// <summary>
/// String keys for localised text, held as public static fields that are not const or readonly, so
/// any code can reassign one and every later reader sees the new key. All members are static, and
/// the empty constructor gives instances no state. Each value is its own field name spelled the
/// same way, with one exception noted below. Keys that look alike, such as DAILY_BONUS and
/// DAILYBONUS, are distinct strings and select different entries.
/// </summary>
public class LString {
    public LString () { }
    public static string INTRO = "INTRO";
    public static string MAP = "MAP";
    public static string GARAGE = "GARAGE";
    
    /// <summary>
    /// The field is named PLAY but its value is "PLAY1", so code matching on the value, or a text
    /// table keyed by it, must use "PLAY1"; PLAY2 continues that numbering.
    /// </summary>
    public static string PLAY = "PLAY1";
    public static string PLAY2 = "PLAY2";
    public static string SETTINGS = "SETTINGS";
    public static string LANGUAGE = "LANGUAGE";
    public static string INSTRUCTIONS = "INSTRUCTIONS";

    public static string DESC = "DESC";

    /// <summary>
    /// Eight numbered upgrade keys; the UPG_n_DESC keys below follow them in the same order, so
    /// adding a slot means adding a key to both groups.
    /// </summary>
    public static string UPG_1 = "UPG_1";
    public static string UPG_2 = "UPG_2";
    public static string UPG_3 = "UPG_3";
    public static string UPG_4 = "UPG_4";
    public static string UPG_5 = "UPG_5";
    public static string UPG_6 = "UPG_6";
    public static string UPG_7 = "UPG_7";
    public static string UPG_8 = "UPG_8";
    
    public static string UPG_1_DESC = "UPG_1_DESC";
    public static string UPG_2_DESC = "UPG_2_DESC";
    public static string UPG_3_DESC = "UPG_3_DESC";
    public static string UPG_4_DESC = "UPG_4_DESC";
    public static string UPG_5_DESC = "UPG_5_DESC";
    public static string UPG_6_DESC = "UPG_6_DESC";
    public static string UPG_7_DESC = "UPG_7_DESC";
    public static string UPG_8_DESC = "UPG_8_DESC";

    public static string PAUSE = "PAUSE";
    public static string RESUME = "RESUME";
    public static string RESTART = "RESTART";

    /// <summary>
    /// The FAIL_n and RESULT_n groups are plain numbered keys; nothing in this class ties a number
    /// to a particular outcome.
    /// </summary>
    public static string FAIL_1 = "FAIL_1";
    public static string FAIL_2 = "FAIL_2";
    public static string FAIL_3 = "FAIL_3";
    public static string FAIL_4 = "FAIL_4";

    public static string STAGE = "STAGE";
    public static string CHECKPOINT = "CHECKPOINT";
    public static string STAGE_COMPLETED = "STAGE_COMPLETED";

    public static string LOCKED = "LOCKED";
    public static string TO_UNLOCK = "TO_UNLOCK";
    public static string UNLOCKED = "UNLOCKED";

    public static string RESULT_1 = "RESULT_1";
    public static string RESULT_2 = "RESULT_2";
    public static string RESULT_3 = "RESULT_3";
    public static string RESULT_4 = "RESULT_4";

    /// <summary>
    /// Three numbered instruction keys for the turbo, in the same numbered style as the other
    /// groups.
    /// </summary>
    public static string TURBO_INSTR_1 = "TURBO_INSTR_1";
    public static string TURBO_INSTR_2 = "TURBO_INSTR_2";
    public static string TURBO_INSTR_3 = "TURBO_INSTR_3";

    public static string OUTRO = "OUTRO";
    public static string ENDGAME = "ENDGAME";

    public static string SKIP = "SKIP";

    public static string SHOP = "SHOP";

    public static string DAILY_BONUS = "DAILY_BONUS";
    public static string SMALL_PACK = "SMALL_PACK";
    public static string MEDIUM_PACK = "MEDIUM_PACK";
    public static string LARGE_PACK = "LARGE_PACK";
    public static string DOUBLER = "DOUBLER";
    public static string DOUBLER_DESC = "DOUBLER_DESC";
    public static string PURCHASED = "PURCHASED";
    public static string OWNED = "OWNED";
    public static string REMOVE_ADS = "REMOVE_ADS";
    public static string QUIT = "QUIT";
    public static string AREYOUSURE = "AREYOUSURE";

    public static string LIKEIT = "LIKEIT";
    public static string GIVEUS5 = "GIVEUS5";
    public static string RATETHEGAME = "RATETHEGAME";
    public static string RATEUS = "RATEUS";
    public static string END = "END";

    /// <summary>
    /// NEXT_IN and ENDSIN are separate keys with separate values, even though both name a
    /// countdown-style text.
    /// </summary>
    public static string NEXT_IN = "NEXT_IN";
    public static string DAILYBONUSNOTIFICATION = "DAILYBONUSNOTIFICATION";
    public static string DONTMISSTHECHANCE = "DONTMISSTHECHANCE";
    public static string DAILYBONUS = "DAILYBONUS";

    public static string COLLECT = "COLLECT";
    public static string VIEWADTORECEIVEREWARD = "VIEWADTORECEIVEREWARD";

    public static string WELCOMEOFFER = "WELCOMEOFFER";
    public static string ENDSIN = "ENDSIN";

    public static string BUY = "BUY";
}
