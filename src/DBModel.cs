using Microsoft.EntityFrameworkCore;
using Models.Forms.Management;
using Models.Forms.Management.P2;

namespace Models.DBRealization;

/// <summary>
/// Контекст базы данных клиента на файле SQLite
/// </summary>
public class DBModel : DbContext
{
	/// <summary>
	/// Путь к файлу базы данных
	/// </summary>
	public static string DbPath { get; set; } = "Client_App.db";

	public DbSet<ExcelS12Snk> ExcelS12Snks => Set<ExcelS12Snk>();

	public DbSet<PitReportIndicator> PitReportIndicators => Set<PitReportIndicator>();

	public DbSet<PitReportDteFormed> PitReportDteFormeds => Set<PitReportDteFormed>();

	protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
		optionsBuilder.UseSqlite($"Data Source={DbPath}");
}
