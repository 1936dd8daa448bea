/*
 * String constants naming two account identifiers; referencing assemblies compile in the literal
 * values.
 */
namespace JaltaLio.Constant.Accounts
{
    public class AccountIds
    {
        public const string DorreRia = "dorreriany";
        public const string JaltaLioDevStore = "jaltalio-dev-store";
    }
}
