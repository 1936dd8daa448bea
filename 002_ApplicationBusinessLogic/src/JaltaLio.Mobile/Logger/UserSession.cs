/*
 * Adds the current user identifier and the vendor id and name to each log event, reading the
 * properties at the moment each event is written.
 */
using Serilog.Core;
using Serilog.Events;

namespace JaltaLio.Mobile.Logger
{
    /// <summary>
    /// The signed-in user and vendor, added to every log event.
    /// </summary>
    public class UserSession : ILogEventEnricher
    {
        public string Identifier { get; set; }

        public int VendorId { get; set; }

        public string VendorName { get; set; }

        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            // AddOrUpdate replaces any same-named property; until these are set, Identifier is
            // null and VendorId is 0.
            logEvent.AddOrUpdateProperty(propertyFactory.CreateProperty(nameof(Identifier), Identifier));
            logEvent.AddOrUpdateProperty(propertyFactory.CreateProperty(nameof(VendorId), VendorId));
            logEvent.AddOrUpdateProperty(propertyFactory.CreateProperty(nameof(VendorName), VendorName));
        }
    }
}
