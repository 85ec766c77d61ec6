/// <summary>
/// Names four compass sides plus NONE; tests pass one to locate a crossroad's toggler on screen.
/// </summary>
public enum TrafficLightDirection { NORTH, EAST, SOUTH, WEST, NONE }
