using System;
using System.Linq;

namespace JaltaLio.Common
{
    /// <summary>
    /// This class represents the settings for a scheduled reader
    /// </summary>
    public class ScheduledReaderSettings : StationCredentials
    {
        /// <summary>
        /// Gets or Sets if the reader is enabled
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Gets or Sets the RF output power
        /// </summary>
        public double Power { get; set; }
        /// <summary>
        /// Gets or Sets the minimum threshold a tag backscatter is receives to trigger a read
        /// </summary>
        public double RxSensitivity { get; set; }
        /// <summary>
        /// Gets or Sets the runtime duration for a session in seconds
        /// </summary>
        public Int16 RuntimeSeconds { get; set; }
        /// <summary>
        /// Gets or Sets the amount of minutes between scan sessions
        /// </summary>
        public Int16 ScheduleMinutes { get; set; }
        /// <summary>
        /// Gets or Sets the operational session
        /// 0 - The reader reads tags with an inventoried flag of A or B using the Select operation
        ///     This setting allows the reader to read tags every cycle
        /// 1 - The reader reads each tag once every 0.5 to 5 seconds based on the number of tags.
        ///     Tags must lose power to flip their inventoried flag
        /// 2 - The reader reads each tag once every 2 to 20 seconds.The reader reads tags with an inventoried flag of B.
        ///     Tags flip to flag B once they are read, preventing the reader from rereading the tag,
        ///     regardless if the tag is within the read zone.
        /// 3 - The reader reads each tag once every 2 to 20 seconds. The reader reads tags with an inventoried flag of A.
        ///     Tags flip to flag A once they are read, preventing the reader from rereading the tag,
        ///     regardless if the tag is within the read zone.
        /// </summary>
        public byte Session { get; set; }
        /// <summary>
        /// Whether a sound plays while reading. Because the class inherits StationCredentials,
        /// every settings object also carries HostId, Login and Password.
        /// </summary>
        public bool PlaySoundWhenReading { get; set; }

        /// <summary>
        /// Gets or Sets if only new tags should be sent to the server on each read
        /// </summary>
        public bool SendOnlyNewTags { get; set; }
        /// <summary>
        /// Speedway reader scan type
        /// </summary>
        public Int16 ScanType { get; set; }
        /// <summary>
        /// The reader mode
        /// 0 - Dense interrogator operational mode
        /// 1 - 4 Max throughput
        /// 2 - 1000kHz dual interrogator
        /// </summary>
        public Int16 ReaderMode { get; set; }
        /// <summary>
        /// The search mode
        /// 0 - Single target
        /// 1 - Single target with suppression
        /// 2 - Dual target
        /// 3 - Target B
        /// </summary>
        public Int16 SearchMode { get; set; }
        /// <summary>
        /// The Ip or ip resolvable domain of the speedway scheduled reader
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// Gets or Sets the id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Gets or Sets the initial tag population estimate
        /// </summary>
        public ushort TagPopulationEstimate { get; set; }
    }
}
