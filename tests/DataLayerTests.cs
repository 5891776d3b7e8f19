/*
 * Checks two data-layer rules without running any query. First, the EF Core model maps
 * CoolingReport to the schema, table and column names the report query uses. Second,
 * SetDuplicateError on a strategy row flags errors on its steel grade and thickness, and a later
 * call clears them.
 */
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;

namespace Valrolor.Tests;

public class DataLayerTests
{
    [Fact]
    public void CoolingReport_IsMappedToTheNamesThatTheReportQueryUses()
    {
        using var db = new SqliteDb();
        using var context = db.NewContext();
        var report = context.Model.FindEntityType(typeof(CoolingReport))!;

        Assert.Equal("HSM_CYVELIN", report.GetSchema());
        Assert.Equal("COOLING_REPORT", report.GetTableName());
        Assert.Equal("PIECE_ID", report.FindProperty(nameof(CoolingReport.PieceId))!.GetColumnName());
        Assert.Equal("LAST_UPD", report.FindProperty(nameof(CoolingReport.LastUpd))!.GetColumnName());
    }

    [Fact]
    public void SetDuplicateError_MarksSteelGradeAndThickness_ThenClearsThem()
    {
        var strategy = new ValrolorCoolingStrategy();
        var changed = new List<string?>();
        strategy.ErrorsChanged += (_, e) => changed.Add(e.PropertyName);

        strategy.SetDuplicateError(true);
        Assert.True(strategy.HasErrors);
        Assert.NotNull(strategy.GetErrors("SteelGrade"));
        Assert.NotNull(strategy.GetErrors("Thickness"));

        strategy.SetDuplicateError(false);
        Assert.False(strategy.HasErrors);
        Assert.Null(strategy.GetErrors("SteelGrade"));
        // Each call raises ErrorsChanged once per property, SteelGrade before Thickness, both when
        // setting and when clearing, so four events in all.
        Assert.Equal(["SteelGrade", "Thickness", "SteelGrade", "Thickness"], changed);
    }
}
