namespace RenlaLor.Data
{
    /// <summary>
    /// The platform's database: the host registers an implementation in DependencyService.
    /// </summary>
    public interface IDatabaseConnection
    {
        SQLite.Net.SQLiteConnection DbConnection();
    }
}
