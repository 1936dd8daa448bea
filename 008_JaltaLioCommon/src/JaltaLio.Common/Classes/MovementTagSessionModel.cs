/*
 * Adds a direction, AtoB or BtoA, to the base tag session record.
 */
namespace JaltaLio.Common
{
	public class MovementTagSessionModel : TagSessionModel
	{
		public Directions Direction { get; set; }

		public enum Directions : int
		{
			AtoB,
			BtoA,
		}
	}
}
