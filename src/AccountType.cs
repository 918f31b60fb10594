/// <summary>
/// Account kinds, with Null at zero and so the default value.
/// </summary>
public enum AccountType
{
    Null,
    FACEBOOK,
    GUEST,
    TORRILIA
}
