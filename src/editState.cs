/// <summary>
/// An enum with two states, viewPhase (0) and incputPhase (1).
/// </summary>
public enum editState
{
    viewPhase,
    incputPhase
}
