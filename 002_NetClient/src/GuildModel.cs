public class GuildModel : IPersistent
{
    public void Init() { }
    public void Unit() { }
}
