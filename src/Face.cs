/// <summary>
/// The side of a block that a raycast hit, from Building.GetHitFace.
/// </summary>
public enum Face { None, Up, Down, North, South, East, West }
