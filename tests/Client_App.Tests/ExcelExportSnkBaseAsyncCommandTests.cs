/*
 * Tests the base command's three protected queries through a nested subclass, each against a fresh
 * SQLite file. NewDb redirects the static DBModel.DbPath, so every context opened later in the
 * test reads that file. The seeded rows are chosen so that only some of them match report 1, form
 * A and January.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client_App.Commands.AsyncCommands.ExcelExport.Snk;
using Client_App.Resources.Static.ExcelExportRD;
using Client_App.ViewModels;
using Models.DBRealization;
using Models.Forms.Management;
using Models.Forms.Management.P2;
using Xunit;

namespace Client_App.Tests;

public class ExcelExportSnkBaseAsyncCommandTests
{
	/// <summary>
	/// Exposes the protected steps with the form fixed to "A"; Versions pairs each version's date
	/// with its stats.
	/// </summary>
	private sealed class Command : ExcelExportSnkBaseAsyncCommand
	{
		public async Task<List<(DateTime Date, List<ExcelS12Stat> Stats)>> Versions(SnkParamsDto snkParams)
		{
			var result = new List<(DateTime, List<ExcelS12Stat>)>();
			foreach (var dto in await GetShortFormReportsDTO(snkParams.RegNoRep, "A", snkParams))
				result.Add((dto.CreationDate, await GetStatsS12ST_T12(dto, "A", snkParams)));
			return result;
		}

		public Task<List<ExcelS12Stat>> StatsAt(DateTime dt, SnkParamsDto snkParams) =>
			GetStatsS12ST_T12(new ShortFormStringDatesDTO(dt), "A", snkParams);

		public Task<ExcelS12Stat> ZeroLine(SnkParamsDto snkParams) =>
			GetZeroLineForStatT12(snkParams.RegNoRep, "A", new(2026, 1, 1), new(2026, 1, 31), snkParams);
	}

	private static readonly Command Cmd = new();

	private static SnkParamsDto Params(bool reverse = false, int snk1 = 1, int snk2 = 2) => new()
	{
		RegNoRep = 1, FirstSnkDate = new(2026, 1, 1), EndSnkDate = new(2026, 1, 31),
		ReverseXSigns = reverse, Snk1 = snk1, Snk2 = snk2
	};

	private static void NewDb(bool withTables = true)
	{
		// Each call makes a new temp file; with withTables false the file gets no schema, so
		// queries meet missing tables.
		DBModel.DbPath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.db");
		if (!withTables) return;
		using DBModel db = new();
		db.Database.EnsureCreated();
		ExcelS12Snk Snk(int repsId, string form, int f1Month, int createdMonth, int snk, int group, decimal f6) => new()
		{
			RepsId = repsId, FormNum = form, F1 = new(2026, f1Month, 15), CreationDate = new(2026, createdMonth, 1),
			Snk = snk, SprGroupParamNum = group, F6 = f6
		};
		// Only the Feb 1 and Mar 1 rows of report 1, form A, with F1 in January qualify; the
		// others differ in report, form or F1 month.
		db.ExcelS12Snks.AddRange(Snk(1, "A", 1, 2, 1, 10, 1.5m), Snk(1, "A", 1, 2, 1, 20, 2m), Snk(1, "A", 1, 3, 2, 10, 3m),
			Snk(2, "A", 1, 4, 3, 10, 100m), Snk(2, "A", 1, 2, 1, 10, 100m),
			Snk(1, "B", 1, 5, 1, 10, 100m), Snk(1, "A", 2, 6, 1, 10, 100m));
		PitReportIndicator Ind(int day, string col, int snk, decimal value) => new()
		{
			RepsId = 1, CreationDate = new(2026, 1, day), IdTabl = "A_TOTAL_ROW", ColGraph = col, Snk = snk, Value = value
		};
		// The formed dates are Jan 5, Jan 25 and Feb 1, so Jan 25 is the latest in range and the
		// Jan 5 and Jan 31 column 6 indicators are ignored.
		db.PitReportIndicators.AddRange(Ind(25, "2", 1, 1), Ind(25, "3", 1, 2), Ind(25, "5", 2, 3),
			Ind(25, "2", 2, 4), Ind(25, "3", 2, 5), Ind(5, "6", 2, 99), Ind(31, "6", 2, 77));
		db.PitReportDteFormeds.AddRange(new PitReportDteFormed { FormId = "A", RepsId = 1, CreationDate = new(2026, 1, 5) },
			new PitReportDteFormed { FormId = "A", RepsId = 1, CreationDate = new(2026, 1, 25) },
			new PitReportDteFormed { FormId = "A", RepsId = 1, CreationDate = new(2026, 2, 1) });
		db.SaveChanges();
	}

	[Fact]
	public async Task ShortFormReports_OnePerDistinctDateOfReportAndFormInPeriod_EmptyWithoutTables()
	{
		NewDb();
		var versions = await Cmd.Versions(Params());
		Assert.Equal([new(2026, 2, 1), new DateTime(2026, 3, 1)], versions.Select(x => x.Date).Order());

		NewDb(withTables: false);
		Assert.Empty(await Cmd.Versions(Params()));
	}

	[Fact]
	public async Task StatsS12_SumsF6PerGroupUpToEachVersion_NegatedWhenReversed()
	{
		NewDb();
		static IEnumerable<(DateTime, int?, decimal)> Flat(List<(DateTime Date, List<ExcelS12Stat> Stats)> versions) =>
			versions.SelectMany(v => v.Stats.Select(s => (v.Date, s.SprGroupParamNum, s.SummaryF6))).Order();
		// Group 10 on Mar 1 is 1.5 + 3 = 4.5, so each sum includes earlier versions.
		Assert.Equal([(new(2026, 2, 1), 10, 1.5m), (new(2026, 2, 1), 20, 2m), (new(2026, 3, 1), 10, 4.5m), (new(2026, 3, 1), 20, 2m)],
			Flat(await Cmd.Versions(Params())));
		Assert.Equal([(new(2026, 2, 1), 10, -1.5m), (new(2026, 2, 1), 20, -2m), (new(2026, 3, 1), 10, -4.5m), (new(2026, 3, 1), 20, -2m)],
			Flat(await Cmd.Versions(Params(reverse: true))));
		// A date with no version of its own yields nothing, despite the Feb 1 rows before it.
		Assert.Empty(await Cmd.StatsAt(new(2026, 2, 15), Params()));
	}

	[Fact]
	public async Task ZeroLine_LatestFormedDateInRange_ReverseBySnkOrder_MissingIsZero_ThrowsWithoutTables()
	{
		NewDb();
		static (decimal, decimal, decimal, decimal) Values(ExcelS12Stat s) => (s.F6PredNom1, s.F6Nom1, s.F6PredNom2, s.F6Nom2);
		// Columns 2 and 3 give 1 and 2 for SNK 1, column 5 gives 3 for SNK 2, and column 6 has no
		// Jan 25 row, so its value is 0.
		Assert.Equal((1m, 2m, 3m, 0m), Values(await Cmd.ZeroLine(Params())));
		Assert.Equal((1m, 2m, -3m, 0m), Values(await Cmd.ZeroLine(Params(reverse: true))));
		// With both SNK numbers set to 2, columns 2 and 3 come from SNK 2 rows (4 and 5) and are
		// negated too.
		Assert.Equal((-4m, -5m, -3m, 0m), Values(await Cmd.ZeroLine(Params(reverse: true, snk1: 2, snk2: 2))));

		NewDb(withTables: false);
		// Without tables the zero line throws, unlike Versions, which returns an empty list.
		var e = await Assert.ThrowsAsync<Exception>(() => Cmd.ZeroLine(Params()));
		Assert.StartsWith("Произошла ошибка при создании СТРОКИ-СВЕРКИ", e.Message);
	}
}
