/// <summary>
/// A hex node's default state (see hexDefaultDB).
/// </summary>
public struct defaultHexStruct{
}
