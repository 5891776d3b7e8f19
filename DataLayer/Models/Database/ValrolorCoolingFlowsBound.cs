/*
 * Entity for the cooling flow-bounds table. One row carries nineteen numbered Min/Max integer
 * pairs together with operator, station and last-update columns.
 */
namespace DataLayer.Models.Database;

public class ValrolorCoolingFlowsBound
{
    /// <summary>
    /// The class has no key attribute, so EF Core takes Id as the key by convention.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Each numbered pair maps to its own columns, from MIN1 and MAX1 through MIN19 and MAX19.
    /// </summary>
    public int Min1 { get; set; }
    public int Max1 { get; set; }
    public int Min2 { get; set; }
    public int Max2 { get; set; }
    public int Min3 { get; set; }
    public int Max3 { get; set; }
    public int Min4 { get; set; }
    public int Max4 { get; set; }
    public int Min5 { get; set; }
    public int Max5 { get; set; }
    public int Min6 { get; set; }
    public int Max6 { get; set; }
    public int Min7 { get; set; }
    public int Max7 { get; set; }
    public int Min8 { get; set; }
    public int Max8 { get; set; }
    public int Min9 { get; set; }
    public int Max9 { get; set; }
    public int Min10 { get; set; }
    public int Max10 { get; set; }
    public int Min11 { get; set; }
    public int Max11 { get; set; }
    public int Min12 { get; set; }
    public int Max12 { get; set; }
    public int Min13 { get; set; }
    public int Max13 { get; set; }
    public int Min14 { get; set; }
    public int Max14 { get; set; }
    public int Min15 { get; set; }
    public int Max15 { get; set; }
    public int Min16 { get; set; }
    public int Max16 { get; set; }
    public int Min17 { get; set; }
    public int Max17 { get; set; }
    public int Min18 { get; set; }
    public int Max18 { get; set; }
    public int Min19 { get; set; }
    public int Max19 { get; set; }
    public DateTime LastUpd { get; set; }
    /// <summary>
    /// Operator and Station are nullable, so EF maps them as optional columns, while the int and
    /// DateTime properties are required.
    /// </summary>
    public string? Operator { get; set; }
    public string? Station { get; set; }
}
