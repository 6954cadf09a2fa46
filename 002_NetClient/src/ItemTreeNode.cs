/*
 * Builds a depth-first tree of items where every rune node gets one child per entry in its
 * cost-material list. Children are expanded recursively, and any other item type is a leaf. Only
 * the root constructor starts the build; child nodes are created bare and expanded by BuildTree.
 * GetTreeNode then searches that tree by item id.
 */
using System.Collections.Generic;
/// <summary>
/// 物品背包树
/// <remarks> 以DFS遍历生成的树</remarks>
/// </summary>
public class ItemTreeNode
{
    public ItemTreeNode Parent;
    public List<ItemTreeNode> Children;
    private int __Level = 0;
    public int Level
    {
        get { return __Level; }
        private set { __Level = value; }
    }
    private int __Index = 0;
    public int Index
    {
        get { return __Index; }
        private set { __Index = value; }
    }
    public RefUniformItem UniformItem;
    /// <summary>
    /// A non-root node gets no children here and keeps level and index 0 until BuildTree sets them.
    /// </summary>
    public ItemTreeNode(int _id, bool _isRoot = false)
    {
        Children = new List<ItemTreeNode>();
        this.UniformItem = RefUniformItem.GetRefdata(_id);
        if (_isRoot)
        {
            Level = 0;
            Index = 0;
            BuildTree(this);
        }
    }
    public void BuildTree(ItemTreeNode _parent)
    {
        RefUniformItem refUniformItem = _parent.UniformItem;
        if (refUniformItem.ItemType == ItemType.Rune)
        {
            RefRune refRune = RefRune.GetRefData(refUniformItem.ItemID);
            ItemTreeNode itemTreeNode = null;
            // Each child is one level below its parent and indexed by its position in the material
            // list. For example, a root rune with materials [A, B] gives A level 1 index 0 and B
            // level 1 index 1.
            for (int i = 0; i < refRune.CostMaterialList.Count; i++)
            {
                itemTreeNode = new ItemTreeNode(refRune.CostMaterialList[i]);
                itemTreeNode.Parent = _parent;
                itemTreeNode.Level = _parent.Level + 1;
                itemTreeNode.Index = i;
                _parent.Children.Add(itemTreeNode);
                BuildTree(itemTreeNode);
            }
        }
    }

    /// <summary>
    /// Searches pre-order, checking this node and then each child in order. When an id appears more
    /// than once, the first match found is returned; null means no match.
    /// </summary>
    public ItemTreeNode GetTreeNode(int _id)
    {
        if (UniformItem.ItemID == _id)
            return this;
        ItemTreeNode node = null;
        for (int i = 0; i < Children.Count; i++)
        {
            node = Children[i].GetTreeNode(_id);
            if (node != null)
                return node;
        }
        return null;
    }
}
