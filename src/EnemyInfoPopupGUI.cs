// The game's own enemy-info popup of the scenario map (a field of ScenarioMap); nothing in the game calls it.
using UnityEngine;

public class EnemyInfoPopupGUI : MonoBehaviour
{
}
