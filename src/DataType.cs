/*
 * Enumerations for localizable UI item kinds, named events, configuration keys and string table
 * entries.
 */
using UnityEngine;

public enum EMultiLanguageItem
{
    Text,
    UISprite,
    UITexture
}

public enum EUMengEvent
{
    Born_Egg,
    Born_Sprite,
    Buy_Coin,
    Buy_Item,
    Buy_Scene,
    Mini_Game,
    Share_Type,
    Use_Item,
    Use_Water,
    Use_Scene
}

public enum EGameConfig
{
    RUN_TIMES = 1,
    SAVE_TIME,
    EDIT_TEXT1,
    EDIT_TEXT2,
    IS_TICK,
    WINDOW_RECT,
    /// <summary>
    /// Numbering starts at 1, so Max is 7, one past WINDOW_RECT.
    /// </summary>
    Max
}

public enum EStringTable
{
    String_Hello = 1,
    String_Quit,
    String_Attack,
    String_Start,
    String_Chinese,
    String_English,
    String_Tips,
    Max
}
