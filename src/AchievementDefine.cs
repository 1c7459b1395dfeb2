/*
 * Declares the achievement tiers the game tracks and a static table of string identifiers for
 * achievements and two leaderboards. The tiers come in three runs: highest cell value, score
 * threshold and super-cell value. The score tiers use the same six thresholds as the
 * achieved_score identifiers.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Values follow declaration order from 0, so Cell_128 is 0, Score_2000 is 6 and SuperCell_4096 is
/// 23; inserting a member shifts every later value.
/// </summary>
public enum ACHIEVEMENT {
    Cell_128,
    Cell_256,
    Cell_512, 
    Cell_1024, 
    Cell_2048,
    Cell_4096,

    Score_2000,
    Score_3000,
    Score_5000,
    Score_7000,
    Score_10000,
    Score_20000,

    /// <summary>
    /// Twelve super-cell tiers, powers of two from 2 to 4096.
    /// </summary>
    SuperCell_2, SuperCell_4, SuperCell_8, SuperCell_16, SuperCell_32, SuperCell_64, SuperCell_128, SuperCell_256,
    SuperCell_512, SuperCell_1024, SuperCell_2048, SuperCell_4096 ,
}

/// <summary>
/// GPGS IDs. This code is auto-generated.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Each identifier is a const string, so its value is compiled into the code that uses it, and
    /// that code must be rebuilt after a change.
    /// </summary>
    public const string achievement_hidden_sheep_found = "ACHIEVEMENT_ID_HIDDEN_SHEEP_FOUND";

    public const string achievement_achieved_score_5000 = "ACHIEVEMENT_ID_ACHIEVED_SCORE_5000";

    public const string achievement_hidden_elephant_found = "ACHIEVEMENT_ID_HIDDEN_ELEPHANT_FOUND";

    public const string achievement_hidden_bunny_found = "ACHIEVEMENT_ID_HIDDEN_BUNNY_FOUND";

    public const string achievement_hidden_goat_found = "ACHIEVEMENT_ID_HIDDEN_GOAT_FOUND";

    public const string leaderboard_classic_best_score = "LEADERBOARD_ID_CLASSIC_BEST_SCORE";

    public const string leaderboard_best_stage = "LEADERBOARD_ID_BEST_STAGE";

    public const string achievement_achieved_score_7000 = "ACHIEVEMENT_ID_ACHIEVED_SCORE_7000";

    public const string achievement_hidden_owls_found = "ACHIEVEMENT_ID_HIDDEN_OWLS_FOUND";

    public const string achievement_hidden_cat_found = "ACHIEVEMENT_ID_HIDDEN_CAT_FOUND";

    public const string achievement_hidden_bear_found = "ACHIEVEMENT_ID_HIDDEN_BEAR_FOUND";

    public const string achievement_achieved_score_2000 = "ACHIEVEMENT_ID_ACHIEVED_SCORE_2000";

    public const string achievement_hidden_penguin_found = "ACHIEVEMENT_ID_HIDDEN_PENGUIN_FOUND";

    public const string achievement_hidden_lion_found = "ACHIEVEMENT_ID_HIDDEN_LION_FOUND";

    public const string achievement_achieved_score_3000 = "ACHIEVEMENT_ID_ACHIEVED_SCORE_3000";

    public const string achievement_hidden_gorilla_found = "ACHIEVEMENT_ID_HIDDEN_GORILLA_FOUND";

    public const string achievement_achieved_score_10000 = "ACHIEVEMENT_ID_ACHIEVED_SCORE_10000";

    public const string achievement_achieved_score_20000 = "ACHIEVEMENT_ID_ACHIEVED_SCORE_20000";

    public const string achievement_hidden_lizard_found = "ACHIEVEMENT_ID_HIDDEN_LIZARD_FOUND";

    public const string achievement_hidden_fox_found = "ACHIEVEMENT_ID_HIDDEN_FOX_FOUND";
}
