using DataLayer.Models.Database;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Valrolor.Tests;

// One SQLite database in memory, open for the test's life; each context made here works on it.
public sealed class SqliteDb : IDisposable
{
    private readonly SqliteConnection _connection = new("DataSource=:memory:");

    public SqliteDb()
    {
        // An in-memory SQLite database is deleted when its last connection closes, so this
        // connection stays open until Dispose.
        _connection.Open();
        using var context = NewContext();
        context.Database.EnsureCreated();
    }

    public AppDbContext NewContext()
        => new(new DbContextOptionsBuilder<AppDbContext>().UseSqlite(_connection).Options);

    public void Dispose() => _connection.Dispose();
}
