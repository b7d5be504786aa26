namespace ZenleZoScreen.Models
{
    /// <summary>
    /// 投屏模式: the values the display reports as currentMode (command 19) and takes as mode
    /// (command 18).
    /// </summary>
    public enum CastModel
    {
        CastWindow = 1000,
        CastFullScreen = 1001,
        CastSplitScreen = 1002
    }
}
