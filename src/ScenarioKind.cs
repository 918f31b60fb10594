using UnityEngine;

/// <summary>
/// Tutorial is 0 and the default; PVP, the last member, is 3.
/// </summary>
public enum ScenarioKind
{
    Tutorial,
    Mission,
    Event,
    PVP,
    // Other names the code checks: a battle or normal scenario is a mission, a story one an event.
    Battle = Mission,
    Normal = Mission,
    Story = Event
}
