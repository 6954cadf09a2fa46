/// <summary>
/// 驻防时长档位
/// Sent to the server as the garrison mode number and read back from it (also as
/// text in the city data string), counting from 0.
/// </summary>
public enum StationType
{
    Short = 0,      //短时
    Medium = 1,     //中时
    Long = 2,       //长时
}
