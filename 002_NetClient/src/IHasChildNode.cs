/// <summary>
/// Adds or removes a child AI node under a string tag, returning success.
/// </summary>
public interface IHasChildNode
{
    bool AddChildNode(BaseActorAINode _node, string _tag);

    bool DelChildNode(BaseActorAINode _node, string _tag);
}
