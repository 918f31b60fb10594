// Stand-in for Prime31's P31RestKit namespace: eight game files import it and use nothing from it.
namespace P31RestKit
{
}
