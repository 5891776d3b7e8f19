/*
 * Entity for the cooling archive table, holding decimal values that are each paired with a Target
 * counterpart.
 */
using Microsoft.EntityFrameworkCore;

namespace DataLayer.Models.Database;

/// <summary>
/// The key is the pair of PieceId and HeadOffset, so one piece can have many rows as long as each
/// HeadOffset differs.
/// </summary>
[PrimaryKey(nameof(PieceId), nameof(HeadOffset))]
public class ValrolorCoolingArchive
{
    public string PieceId { get; set; } = string.Empty;
    public decimal HeadOffset { get; set; }
    public decimal DcTemp { get; set; }
    public decimal DcTempTarget { get; set; }
    public decimal CoolingRate1 { get; set; }
    public decimal CoolingRate1Target { get; set; }
    public decimal CoolingRate2 { get; set; }
    public decimal CoolingRate2Target { get; set; }
    public decimal IsothermalTime { get; set; }
    public decimal IsothermalTimeTarget { get; set; }
    public decimal IsothermalTemp { get; set; }
    public decimal IsothermalTempTarget { get; set; }
}
