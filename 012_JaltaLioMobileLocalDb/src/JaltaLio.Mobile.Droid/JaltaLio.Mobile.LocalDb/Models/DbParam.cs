/*
 * Selects which database file DbUtils.GetDbPath resolves: a database kind plus an Id.
 */
namespace JaltaLio.Mobile.LocalDb.Models;
public class DbParam
{
	public DbType DbType { get; set; }

	public int Id { get; set; }
}
