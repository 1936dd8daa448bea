/*
 * Declares one synchronous call that applies a NativeSleepMode value.
 */
using JaltaLio.Mobile.Application.Core.Enums;

namespace JaltaLio.Mobile.Application.Contracts.Services.Sleep {
    public interface ISleepMode {
        void SetSleepMode(NativeSleepMode mode);
    }
}
