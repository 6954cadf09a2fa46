/// <summary>
/// Outcome of a download or decompress step. OK is the same value as Success.
/// </summary>
public enum EResult
{
    Success = 0,
    OK = Success,
    Failed = 1,
    TimeOut = 2,
}
