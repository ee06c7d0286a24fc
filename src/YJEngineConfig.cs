/// <summary>
/// Holds compile-time constants shared by the managers: audio and log settings, asset directories,
/// and the names under which YJUIManager finds the UI root and its four layer containers.
/// </summary>
public class YJEngineConfig {

    //=========================================
    // base
    //=========================================

    /// <summary>
    /// 每个音频最大可同时播放的数量
    /// </summary>
    public const int MAX_SAME_ONCE_AUDIO = 3;

    /// <summary>
    /// 日志发送时间间隔
    /// </summary>
    public const float LOG_REPORT_INTERVAL = 5f;

    //=========================================
    // asset
    //=========================================

    public const string EDITOR_ASSET_DIR = "Assets/BelleTor/Resources";
    public const string RUNTIME_ASSET_DIR = "";
    public const string ASSET_DB_DIR = "Database";

    //=========================================
    // ui
    //=========================================

    public const string PATH_UI_ROOT = "YJUI";
    /// <summary>
    /// Resolved with Transform.Find beneath the PATH_UI_ROOT object, so a slash marks nesting:
    /// UI/Normal is child Normal of child UI.
    /// </summary>
    public const string PATH_UI_HUD = "Hud";
    public const string PATH_UI_NORMAL = "UI/Normal";
    public const string PATH_UI_COVER = "UI/Cover";
    public const string PATH_UI_OVERLAY = "UI/Overlay";

}
