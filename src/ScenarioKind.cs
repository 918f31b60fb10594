using UnityEngine;

/// <summary>
/// Tutorial is 0 and the default; PVP, the last member, is 3.
/// </summary>
public enum ScenarioKind
{
    Tutorial,
    Mission,
    Event,
    PVP
}
