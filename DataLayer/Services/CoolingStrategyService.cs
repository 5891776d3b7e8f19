using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;

namespace Valrolor.Services;

public class CoolingStrategyService
{
    private readonly AppDbContext _context;

    public CoolingStrategyService(AppDbContext context)
    {
        _context = context;
    }

    public List<ValrolorCoolingStrategy> GetCoolingStrategy()
        => _context.ValrolorCoolingStrategies.AsNoTracking().ToList();

    // The strategy comes from the grid; a row that is already gone ends in DbUpdateConcurrencyException.
    public void DeleteCoolingStrategy(ValrolorCoolingStrategy strategy)
    {
        _context.ValrolorCoolingStrategies.Remove(strategy);
        try
        {
            _context.SaveChanges();
        }
        finally
        {
            _context.ChangeTracker.Clear();
        }
    }
}
