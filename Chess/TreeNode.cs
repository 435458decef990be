using System.Collections.Generic;

/// <summary>
/// A node of the engine's search tree: one move from the position of its parent node.
/// </summary>
public class TreeNode
{
    /// <summary>
    /// The moves that can follow this one, filled by the move generators.
    /// </summary>
    public List<TreeNode> Children = new List<TreeNode>();

    public TreeNode ParentNode;

    // Depth of the move in the tree: 0 for a root.
    public byte Level;

    public sbyte MoveFrom;
    public sbyte MoveTo;

    // The rook's squares when the move is a castle, 0 otherwise.
    public sbyte CastleFrom;
    public sbyte CastleTo;

    // The landing square of a pawn's double step, 0 otherwise.
    public sbyte SqPassant;
    public bool IsPassantCapture;

    // Whether the side to move after this move is in check.
    public bool IsCheckNode;

    public bool IsTerminalNode;

    public int NodeValue;

    public TreeNode()
    {
    }

    public TreeNode(TreeNode parent, byte level, sbyte from, sbyte to, bool inCheck)
    {
        ParentNode = parent;
        Level = level;
        MoveFrom = from;
        MoveTo = to;
        IsCheckNode = inCheck;
    }

    public TreeNode(TreeNode parent, byte level, sbyte from, sbyte to, sbyte sqPassant, bool isPassantCapture, bool inCheck)
        : this(parent, level, from, to, inCheck)
    {
        SqPassant = sqPassant;
        IsPassantCapture = isPassantCapture;
    }

    public TreeNode(TreeNode parent, byte level, sbyte from, sbyte to, sbyte castleFrom, sbyte castleTo, bool inCheck)
        : this(parent, level, from, to, inCheck)
    {
        CastleFrom = castleFrom;
        CastleTo = castleTo;
    }
}
