/// <summary>
/// 音频播放类型
/// </summary>
public class GameAudioType
{
    public const string Bgm_Battle = "BattleBgm";
    public const string Bgm_Game = "GameBgm";
    public const string Bgm_Op = "OpBgm";

    public const string Sound_ClickDown = "Click_MapDown";
    public const string Sound_ClosePage = "Close_Page"; 
    public const string Sound_BuildMove = "Build_Move"; 
    public const string Sound_BuildPut = "Build_Put"; 
    public const string Sound_Dismantle = "Build_Dismantle"; 

    /// <summary>
    /// Sound_ClickMap holds the same value as Sound_ClickDown, so code using either name asks for
    /// the same clip key.
    /// </summary>
    public const string Sound_ClickMap = "Click_MapDown";
}
