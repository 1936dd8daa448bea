/*
 * Holds the configuration for one movement reader on top of the inherited station credentials. It
 * is a plain property bag with no logic, so nothing here checks the values.
 */
namespace JaltaLio.Common
{
	public class MovementReaderSettings : StationCredentials
	{
		public bool Enabled { get; set; }
		public double Power { get; set; }
		public int TagPopulation { get; set; }
		public string DirectionalMode { get; set; }
		public string FieldOfView { get; set; }
		public short ReaderMode { get; set; }
		public short SearchMode { get; set; }
		public bool SendOnlyNewTags { get; set; }
		public string Ip { get; set; }
		public int Id { get; set; }
		public ushort TagAgeInterval { get; set; }
		public ushort TagUpdateInterval { get; set; }
	}
}
