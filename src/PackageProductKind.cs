/// <summary>
/// A single package product kind, Package1, with value zero.
/// </summary>
public enum PackageProductKind
{
    Package1
}
