/// <summary>
/// Three modes named for AI: normal, attack and defence.
/// </summary>
public enum AIType
{
    Normal,
    Attack,
    Defence
}
