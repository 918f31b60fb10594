// Namespaces that files of the game import (`using`) but whose members none of them use. C# needs a
// type to declare a namespace, so each gets one empty class. P2T holds no Content: the global
// Content is the one meant.

namespace Utility
{
	/// <summary>Declares namespace Utility (Scenario15.cs, Scenario148–151.cs).</summary>
	internal static class UtilityNamespace { }
}

namespace Language
{
	/// <summary>Declares namespace Language (Scenario160–164.cs).</summary>
	internal static class LanguageNamespace { }
}

namespace DataTable
{
	/// <summary>Declares namespace DataTable (Scenario23–27.cs).</summary>
	internal static class DataTableNamespace { }
}

namespace UnityConsts
{
	/// <summary>Declares namespace UnityConsts (DuelX/Bullet.cs, DuelX/MachinGunBullet.cs, DuelX/LaserCannonBullet.cs).</summary>
	internal static class UnityConstsNamespace { }
}

namespace DuelX.SimpleMath
{
	/// <summary>Declares namespace DuelX.SimpleMath (Scenario205–207.cs).</summary>
	internal static class SimpleMathNamespace { }
}

namespace P2
{
	/// <summary>Declares namespace P2 (Logo.cs, DuelX/Shop.cs, DuelX/ScenarioMap.cs).</summary>
	internal static class P2Namespace { }
}

namespace P2T
{
	/// <summary>Declares namespace P2T (Logo.cs, Scenario7.2.cs).</summary>
	internal static class P2TNamespace { }
}

namespace TypeExtension
{
	/// <summary>Declares namespace TypeExtension (DuelX/AroundPointMissile.cs).</summary>
	internal static class TypeExtensionNamespace { }
}

namespace ManagerExtension
{
	/// <summary>Declares namespace ManagerExtension (Scenario02.cs).</summary>
	internal static class ManagerExtensionNamespace { }
}
