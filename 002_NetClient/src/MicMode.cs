public enum MicMode
{
    /// <summary>
    /// The values are fixed at 0 to 2.
    /// </summary>
    MicMode_Freedom     = 0,  //自由模式
    MicMode_Competition = 1,  //竞争模式
    MicMode_Chairman    = 2,  //主席模式
}
