/*
 * Thirteen steps where ScenarioStepN has value N minus one; Other is thirteen.
 */
using UnityEngine;

public enum ScenarioStep
{
    ScenarioStep1,
    ScenarioStep2,
    ScenarioStep3,
    ScenarioStep4,
    ScenarioStep5,
    ScenarioStep6,
    ScenarioStep7,
    ScenarioStep8,
    ScenarioStep9,
    ScenarioStep10,
    ScenarioStep11,
    ScenarioStep12,
    ScenarioStep13,
    Other,
}
