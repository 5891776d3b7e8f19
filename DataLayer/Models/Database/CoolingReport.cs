/*
 * Entity for the cooling report table, keyed by piece id.
 */
using System.ComponentModel.DataAnnotations;

namespace DataLayer.Models.Database;

public class CoolingReport
{
    [Key]
    public string PieceId { get; set; } = string.Empty;
    public DateTime LastUpd { get; set; }
}
