/// <summary>
/// How Building snaps a piece to the grid.
/// </summary>
public enum ObjectSorts { foundation, wall, column, ladder }
