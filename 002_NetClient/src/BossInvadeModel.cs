public class BossInvadeModel : IPersistent
{
    public void Init() { }
    public void Unit() { }
}
