/*
 * Entity Framework Core context for an Oracle database, exposing the report, archive, strategy and
 * flow-bounds tables. When built without configured options, it reads its connection string from
 * an environment variable. Model creation puts every entity into one schema and derives its table
 * and column names from the class and property names.
 */
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;

namespace DataLayer.Models.Database;

public class AppDbContext : DbContext
{
    public const string ConnectionSetting = "VALROLOR_ORACLE_CONNECTION";

    public AppDbContext()
    {
    }

    public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
    {
    }

    public DbSet<CoolingReport> CoolingReports => Set<CoolingReport>();
    public DbSet<ValrolorCoolingArchive> ValrolorCoolingArchives => Set<ValrolorCoolingArchive>();
    public DbSet<ValrolorCoolingStrategy> ValrolorCoolingStrategies => Set<ValrolorCoolingStrategy>();
    public DbSet<ValrolorCoolingFlowsBound> ValrolorCoolingFlowsBounds => Set<ValrolorCoolingFlowsBound>();

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
            optionsBuilder.UseOracle(Environment.GetEnvironmentVariable(ConnectionSetting));
    }

    // Every table lives in HSM_CYVELIN; table and column names are upper case with underscores (PIECE_ID, LAST_UPD).
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        foreach (var entity in modelBuilder.Model.GetEntityTypes())
        {
            entity.SetSchema("HSM_CYVELIN");
            entity.SetTableName(OracleName(entity.ClrType.Name));
            foreach (var property in entity.GetProperties())
                property.SetColumnName(OracleName(property.Name));
        }
    }

    /// <summary>
    /// Inserts an underscore wherever a lower-case letter or digit meets a capital, then
    /// upper-cases the result. For example, CoolingRate1Target becomes COOLING_RATE1_TARGET and
    /// Min10 becomes MIN10.
    /// </summary>
    private static string OracleName(string name)
        => Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", "_").ToUpperInvariant();
}
