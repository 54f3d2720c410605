/// <summary>
/// The kind of creature a game plays with; the value indexes GameManager's backgrounds.
/// </summary>
public enum PlayType
{
    YU,
    JIGUANG,
    MAOXIANQIU,
    SETARIA,
    LAOSHU,
    CHONG,
    NIAO,
    HUDIE,
    QINGTING,
    YUMAO,
    BIHU,
    TUZI
}
