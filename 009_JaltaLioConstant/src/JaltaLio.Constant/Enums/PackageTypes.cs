/*
 * Package tiers start at 1, with Business and Custom following as 2 and 3.
 */
namespace JaltaLio.Constant.Enums
{
    public enum PackageTypes : short
    {
        Startup = 1,
        Business,
        Custom
    }
}
