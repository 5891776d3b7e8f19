using DataLayer.Models.Database;

namespace Valrolor.Services;

public class CoolingFlowService
{
    /// <summary>
    /// One context for the service's lifetime. The entity GetFlow returns stays tracked by it, and
    /// SaveFlow updates that same object.
    /// </summary>
    private readonly AppDbContext _context;

    public CoolingFlowService(AppDbContext context)
    {
        _context = context;
    }

    public ValrolorCoolingFlowsBound? GetFlow()
        => _context.ValrolorCoolingFlowsBounds.FirstOrDefault();

    // A new row (no key yet) is inserted, a loaded or saved one is updated.
    public void SaveFlow(ValrolorCoolingFlowsBound flow)
    {
        _context.ValrolorCoolingFlowsBounds.Update(flow);
        _context.SaveChanges();
    }
}
