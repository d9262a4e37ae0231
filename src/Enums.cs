/*
 * Collects the shared enums and string constants for explosions, tutorial steps, worlds, time
 * scales, spin, yoyos, scene transitions, catch ratings, directions, swipes, errors and gesture
 * states. ExplosionType, TutorialStep, WorldID and YoyoID reserve -1 for a none or unspecified
 * value, so their real members count up from 0. The System import is needed for the Flags
 * attribute.
 */
using System;

public enum ExplosionType {
    /// <summary>
    /// NONE_SPECIFIED is -1, so it can never be confused with NO_EXPLOSION, which is 0.
    /// </summary>
    NO_EXPLOSION, NORMAL_EXPLOSION, MEGA_EXPLOSION, NONE_SPECIFIED = -1
}

public enum TutorialStep {
    YoyosAndIAP, ThrowAndCatch, Checkpoints, Steering, Gems, None = -1
}

public enum AsteroidSize {
    SMALL, LARGE
}

public enum WorldID {
    EARTH, VOID, NONE = -1
}

public enum TimeScale {
    NORMAL, SLOW, V_SLOW, VV_SLOW
}

public enum SpinSpeed {
    FAST, SLOW, STOP
}

public enum YoyoID {
    /// <summary>
    /// NONE is -1, so BURGER is 0 and each later yoyo keeps its position in this list as its value.
    /// </summary>
    NONE = -1,
    BURGER, PIZZA, BASIC, BUZZSAW, CLOCK, FROG, GLASS, HELICOPTER, ILLUMINATI, LEAF,
    LILY_1, LILY_2, LILY_3, GOLD, MOON, MUSHROOM, REGULAR, SKULL, SPIRAL, TRIANGLE,
    TURTLE, WHEEL, WOOD_1, WOOD_2, XBRAIN, BOTTLECAP, COIN_1, COIN_2, DISC, DOLPHIN,
    CHERRY, PEACH, ROCK, WEIGHT, COOKIE, DONUT, POOP, DOGE, CAT, PIE, SNOWGLOBE,
    DREIDEL, ORNAMENT, WREATH, HAMSTER, ROBOT, WAFFLE
}

// NOTE: Ideally, we just want these to match up with GPGS exactly.
public static class GooglePlayConstants {
    /// <summary>
    /// String identifiers keyed by leaderboard and achievement names.
    /// </summary>
    public const string leaderboard_time_to_final_platform = "LEADERBOARD_TIME_TO_FINAL_PLATFORM_ID";
    public const string achievement_catching_is_my_business = "ACHIEVEMENT_CATCHING_IS_MY_BUSINESS_ID";
    public const string achievement_king_of_the_world = "ACHIEVEMENT_KING_OF_THE_WORLD_ID";
    public const string leaderboard_altitude = "LEADERBOARD_ALTITUDE_ID";
    public const string achievement_collector = "ACHIEVEMENT_COLLECTOR_ID";
    public const string achievement_catching_on = "ACHIEVEMENT_CATCHING_ON_ID";
    public const string achievement_voyager_3 = "ACHIEVEMENT_VOYAGER_3_ID";
    public const string achievement_apollo_18 = "ACHIEVEMENT_APOLLO_18_ID";
    public const string achievement_revisionist = "ACHIEVEMENT_REVISIONIST_ID";
    public const string achievement_king_of_kings = "ACHIEVEMENT_KING_OF_KINGS_ID";
    public const string leaderboard_gems = "LEADERBOARD_GEMS_ID";
    public const string achievement_survivor = "ACHIEVEMENT_SURVIVOR_ID";
}

public enum SceneTransition {
    VERTICAL_SLIDE_UP = 1,
    VERTICAL_SLIDE_DOWN = 2,
    HORIZONTAL_SLIDE_LEFT = 3,
    HORIZONTAL_SLIDE_RIGHT = 4,
    COVER_SLIDE_UP = 5,
    VERTICAL_SHUTTER_TRANSITION = 6,
    /// <summary>
    /// NONE is 0, so default(SceneTransition) is NONE.
    /// </summary>
    NONE = 0
}

public enum CatchRatingID {
    CATCH_RATING_0,
    CATCH_RATING_1,
    CATCH_RATING_2,
    CATCH_RATING_3,
    CATCH_RATING_4,
    /// <summary>
    /// NO_GOOD follows the five ratings and so has the value 5.
    /// </summary>
    NO_GOOD
}

public enum Direction {
    NONE,
    UP = 1,
    /// <summary>
    /// UP and DOWN are 1 and -1, so negating one gives the other, while NONE stays 0.
    /// </summary>
    DOWN = -1,
    LEFT = 2,
    RIGHT = 3
}

[Flags] public enum TKSwipeDirection {
    Left = 1,
    Right = 2,
    Up = 4,
    /// <summary>
    /// Down skips 8. The combinations work out as Horizontal 3, Vertical 20 and All 23.
    /// </summary>
    Down = 16,
    Horizontal = Left | Right,
    Vertical = Up | Down,
    All = Horizontal | Vertical
}

public enum ErrorID {
    SOCIAL_LOGIN,
    STORE_CONNECTION
};

public enum TKGestureRecognizerState
{
	Possible,
	Began,
	FailedOrEnded,
	RecognizedAndStillRecognizing,
	Recognized
};
