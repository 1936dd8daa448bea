/*
 * Environment profiles the app can run under, from local to production.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
	public enum enApplicationProfile
	{
        Local,

        Development,

        QA,

        Production
    }
}
