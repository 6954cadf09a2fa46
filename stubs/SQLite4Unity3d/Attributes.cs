// Stand-in for SQLite4Unity3d's column attributes (the SQLite4Unity3d plugin is not in the project).
// They are declared in the global namespace, not in SQLite4Unity3d: 34 of the game's table classes
// write [PrimaryKey] without a using of SQLite4Unity3d, and the global name serves both kinds of file.
// The game puts them on public fields, so they are valid on fields and properties.
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class PrimaryKeyAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class IgnoreAttribute : Attribute
{
}
