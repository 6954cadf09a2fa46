public class GeneralRankModel : IPersistent
{
    public void Init() { }
    public void Unit() { }
}
