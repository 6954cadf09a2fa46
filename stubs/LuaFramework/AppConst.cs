// Stand-in for the LuaFramework template's AppConst as this game has it (the template is not in the
// project): the game names only these shared number constants, from files without a using of
// LuaFramework, so the class is in the global namespace.
public static class AppConst
{
    public const int INT_NEG_ONE = -1;
    public const int INT_ZERO = 0;
    public const int INT_ONE = 1;
    public const int INT_TWO = 2;
    public const float FLOAT_ZERO = 0f;
    public const float FLOAT_ONE = 1f;
}
