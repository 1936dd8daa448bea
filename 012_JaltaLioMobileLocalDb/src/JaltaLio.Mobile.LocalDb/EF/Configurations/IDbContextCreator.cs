/*
 * Contract for building an Entity Framework Core context from database parameters.
 */
using Microsoft.EntityFrameworkCore;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.EF.Configurations;

public interface IDbContextCreator
{
    DbContext BuildDbContext(DbParam parameters);
}
