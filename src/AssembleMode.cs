/// <summary>
/// Four modes, from plain Assemble through power, hyper and pure.
/// </summary>
public enum AssembleMode
{
    Assemble,
    PowerAssemble,
    HyperAssemble,
    PureAssemble    
}
