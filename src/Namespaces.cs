// Namespaces that files of the game import (`using`) but whose members none of them use; an empty
// declaration is enough for the import. P2T holds no Content: the global Content is the one meant.

// Scenario15.cs, Scenario148–151.cs
namespace Utility { }

// Scenario160–164.cs
namespace Language { }

// Scenario23–27.cs
namespace DataTable { }

// DuelX/Bullet.cs, DuelX/MachinGunBullet.cs, DuelX/LaserCannonBullet.cs
namespace UnityConsts { }

// Scenario205–207.cs
namespace DuelX.SimpleMath { }

// Logo.cs, DuelX/Shop.cs, DuelX/ScenarioMap.cs
namespace P2 { }

// Logo.cs, Scenario71_75.cs
namespace P2T { }

// DuelX/AroundPointMissile.cs
namespace TypeExtension { }

// Scenario22_220_223.cs
namespace ManagerExtension { }
