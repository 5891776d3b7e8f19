using ZalraTro.Models;

namespace DataLayer.Models.Database;

// The strategy table's row: its columns are those of CoolingStrategyRow.
public class ValrolorCoolingStrategy : CoolingStrategyRow
{
}
