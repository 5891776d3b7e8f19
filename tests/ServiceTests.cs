/*
 * Runs the two cooling services against a fresh in-memory SQLite database in each test. Seeding,
 * reading and the service each use their own context, so the service's context tracks only what
 * the service itself touches. The tests cover deleting strategy rows loaded elsewhere, reading
 * flow bounds from an empty table, and saving one flow object twice.
 */
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;
using Valrolor.Services;

namespace Valrolor.Tests;

public class ServiceTests
{
    [Fact]
    public void DeleteCoolingStrategy_RemovesTheRow_AndARowAlreadyGoneThrows()
    {
        using var db = new SqliteDb();
        using (var context = db.NewContext())
        {
            context.ValrolorCoolingStrategies.AddRange(
                new ValrolorCoolingStrategy { SteelGrade = "235", Thickness = 12.5m },
                new ValrolorCoolingStrategy { SteelGrade = "355", Thickness = 20m });
            context.SaveChanges();
        }
        // The grid's rows come from another context.
        var rows = db.NewContext().ValrolorCoolingStrategies.OrderBy(s => s.SteelGrade).ToList();
        var service = new CoolingStrategyService(db.NewContext());

        service.DeleteCoolingStrategy(rows[0]);
        Assert.Equal("355", Assert.Single(service.GetCoolingStrategy()).SteelGrade);

        // rows[0] is already gone, so SaveChanges deletes no row and EF Core throws. The next
        // delete still works because the service clears its change tracker in finally, which drops
        // the failed Deleted entry.
        Assert.Throws<DbUpdateConcurrencyException>(() => service.DeleteCoolingStrategy(rows[0]));
        service.DeleteCoolingStrategy(rows[1]);
        Assert.Empty(service.GetCoolingStrategy());
    }

    [Fact]
    public void GetFlow_IsNullOnAnEmptyTable()
    {
        using var db = new SqliteDb();

        Assert.Null(new CoolingFlowService(db.NewContext()).GetFlow());
    }

    [Fact]
    public void SaveFlow_InsertsANewRow_ThenUpdatesTheSameObject()
    {
        using var db = new SqliteDb();
        var service = new CoolingFlowService(db.NewContext());
        var flow = new ValrolorCoolingFlowsBound { Min1 = 10, Max1 = 20, Operator = "ControlCooling.exe" };

        service.SaveFlow(flow);
        flow.Min1 = 15;
        flow.Max19 = 90;
        service.SaveFlow(flow);

        var stored = new CoolingFlowService(db.NewContext()).GetFlow()!;
        Assert.Equal((15, 20, 90), (stored.Min1, stored.Max1, stored.Max19));
        // One row after two saves: the first save inserted the row and set its key, so the second
        // Update changed that same row.
        Assert.Equal(1, db.NewContext().ValrolorCoolingFlowsBounds.Count());
    }
}
