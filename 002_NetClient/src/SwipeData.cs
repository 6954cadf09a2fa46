public class SwipeData
{
}
