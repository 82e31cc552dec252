namespace ProjectN
{
    /// <summary>
    /// Every sound effect and music track the game plays; the member name is the clip name, so
    /// OOO.PlaySound(SoundType.x) plays the same clip as OOO.PlaySound("x").
    /// </summary>
    public enum SoundType
    {
        // music
        bgm_lobby,
        bgm_ingame,

        // world map and windows
        stamp,
        friend_pass,
        ui_success,
        itemadd,
        stage_intro,
        stage_goal,
        stage_clear,
        stage_fail,
        stage_fail_voice,
        stage_win_outro,
        stage_win_voice,
        gain_star1,
        gain_star2,
        gain_star3,

        // praise
        good_voice,
        great_voice,
        perfect_voice,
        wonderful_voice,

        // board
        hint_link,
        shuffle,
        drop1_fall,
        dessert_fall_1,
        line_created,
        line_blast,
        line_star6_combo,
        star6_created,
        star6_blast,
        rainbow_created,
        rainbow_hit,
        rainbow_die,

        // obstacles and modes
        bomb_removed,
        bomb_failed,
        cream_removed,
        chocolate_grow,
        chocolate_removed,
        stone_removed,
        jelly_removed,
        rope_broken,
        mouse_appears,
        mouse_catch,

        // boosters
        booster1_use,
        booster2_use,
        booster3_use,
    }
}
